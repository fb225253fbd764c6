/*
 * Drives the menus through GameFixture and checks gameState after each tap or touch. It covers a
 * first run with nothing saved, a run with one easy level cleared, the drop-down menu, the
 * question asked before leaving a timed trial, and the ways back out of Settings and Credits. The
 * "Game" collection makes xUnit run these classes one at a time, not in parallel. That matters
 * because menuIsOpen, msgBoxOpen and timeOn are static on MainGame and carry over from one test to
 * the next.
 */
using Xunit;
using static PathToOblivion.MainGame;

namespace PathToOblivion.Tests
{
	[Collection("Game")]
	public class MenuTests
	{
		readonly GameFixture fixture;

		public MenuTests(GameFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void FirstRunTapBeginsEasyOneAndALaterRunShowsTheMenu()
		{
			fixture.ClearSavedData();
			fixture.Frames(3);
			Assert.Equal(GameState.MainMenu, fixture.Get(g => g.gameState));
			Assert.True(fixture.Get(g => g.firstTimePlaying));
			// With nothing saved, a tap in mid-screen starts easy level 0 instead of leaving the
			// menu showing.
			fixture.Tap(240, 500);
			Assert.Equal(GameState.GameLevel, fixture.Get(g => g.gameState));
			Assert.Equal((LevelSet.Easy, 0), fixture.Get(g => (g.levelSet, g.levelListTracker)));

			fixture.StartWith("EasyLevelProgress", 1);
			Assert.False(fixture.Get(g => g.firstTimePlaying));
			// With one level cleared, a tap lower down leaves the main menu showing.
			fixture.Tap(240, 740);
			Assert.Equal(GameState.MainMenu, fixture.Get(g => g.gameState));
			fixture.Touch(fixture.Get(g => g.AchievementsButton.DisplayRectangle));
			Assert.Equal(GameState.Achievements, fixture.Get(g => g.gameState));
		}

		[Fact]
		public void DropDownMenuOpensTakesAChoiceAndClosesOnATapOutside()
		{
			fixture.StartWith("EasyLevelProgress", 1);
			fixture.Tap(fixture.Get(g => g.AchievementsButton.DisplayRectangle));
			fixture.Tap(fixture.Get(g => g.OpenMenuButton.DisplayRectangle));
			Assert.True(MainGame.menuIsOpen);
			fixture.Tap(fixture.Get(g => g.SettingsButton.DisplayRectangle));
			Assert.False(MainGame.menuIsOpen);
			Assert.Equal(GameState.Settings, fixture.Get(g => g.gameState));

			// The screen is set directly, not reached by navigation, so the second half starts on
			// Achievements with the menu closed.
			fixture.Run(g => g.gameState = GameState.Achievements);
			fixture.Tap(fixture.Get(g => g.OpenMenuButton.DisplayRectangle));
			fixture.Frames(20);
			// The point (20, 700) lies outside the open menu, so tapping it closes the menu and
			// leaves the screen unchanged.
			fixture.Tap(20, 700);
			Assert.False(MainGame.menuIsOpen);
			Assert.Equal(GameState.Achievements, fixture.Get(g => g.gameState));
		}

		[Fact]
		public void LeavingATimedTrialAsksFirst()
		{
			fixture.StartWith("EasyLevelProgress", 1);
			// Builds a running one-minute trial by hand (60000 ms on a random size 4 level)
			// instead of going through the time trial screen.
			fixture.Run(g =>
			{
				MainGame.timeOn = true;
				g.remainingTime = 60000;
				g.currentTimeTrialLevelData = g.CreateRandomLevel(4, 0);
				g.LoadTimeTrialLevel(g.currentTimeTrialLevelData);
				g.gameState = GameState.TimeTrialLevel;
			});
			fixture.Tap(fixture.Get(g => g.OpenMenuButton.DisplayRectangle));
			fixture.Tap(fixture.Get(g => g.AchievementsButton.DisplayRectangle));
			Assert.True(MainGame.msgBoxOpen);
			fixture.Tap(fixture.Get(g => g.CancelButton.DisplayRectangle));
			Assert.False(MainGame.msgBoxOpen);
			Assert.Equal(GameState.TimeTrialLevel, fixture.Get(g => g.gameState));

			// The same button a second time, now answered Yes.
			fixture.Tap(fixture.Get(g => g.AchievementsButton.DisplayRectangle));
			fixture.Tap(fixture.Get(g => g.YesButton.DisplayRectangle));
			Assert.False(MainGame.msgBoxOpen);
			Assert.Equal(GameState.Achievements, fixture.Get(g => g.gameState));
		}

		[Fact]
		public void BackReturnsFromSettingsAndCredits()
		{
			fixture.StartWith("EasyLevelProgress", 1);
			fixture.Tap(fixture.Get(g => g.AchievementsButton.DisplayRectangle));
			fixture.Run(g => g.SettingsButtonPressed());
			fixture.Tap(fixture.Get(g => g.CloseSettingsButton.DisplayRectangle));
			Assert.Equal(GameState.Achievements, fixture.Get(g => g.gameState));

			fixture.Run(g => g.BackButtonPressed());
			for (int i = 0; i < 5; i++)
			{
				// Credits is reached by tapping creditsLocation five times.
				fixture.Tap(fixture.Get(g => g.creditsLocation));
			}
			Assert.Equal(GameState.Credits, fixture.Get(g => g.gameState));
			fixture.Run(g => g.BackButtonPressed());
			Assert.Equal(GameState.MainMenu, fixture.Get(g => g.gameState));
		}
	}
}
