/*
 * Achievement tests that drive the one shared game through GameFixture: each test resets the saved
 * files, reaches the moment an achievement is earned (a level cleared through UpdateLevel,
 * progress already saved, or screen taps), then reads the game's fields back on its own thread
 * through Get. Between them they check that an achievement pops up once and only when earned
 * during play, that points and rank follow it, that met flags survive a restart, and that the
 * arrows page the list six entries at a time.
 */
using System.Linq;
using Xunit;
using static PathToOblivion.MainGame;

namespace PathToOblivion.Tests
{
	/// <summary>
	/// Every class in the "Game" collection shares the single GameFixture, and xUnit runs the
	/// collection's tests one after another, so each test starts by resetting the store.
	/// </summary>
	[Collection("Game")]
	public class AchievementTests
	{
		readonly GameFixture fixture;

		public AchievementTests(GameFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void ClearingTheFirstLevelPopsItsAchievementOnce()
		{
			fixture.ClearSavedData();
			// With no saved files, the rank starts at Beginner.
			Assert.Equal("Beginner", fixture.Get(g => g.rank));
			// Easy 1 cleared through the game's own path, as at the end of the level
			fixture.Run(g =>
			{
				g.levelSet = LevelSet.Easy;
				g.levelListTracker = 0;
				g.UpdateLevel();
			});
			// The popup and the points are read after one more frame has run.
			fixture.Frames(1);
			Assert.Equal("First Steps", fixture.Get(g => g.achievementToShow?.name));
			Assert.True(fixture.Get(g => g.achievementsList[0].conditionMet));
			// First Steps alone is worth 5 points, which is enough for Student.
			Assert.Equal(5, fixture.Get(g => g.achievementPoints));
			Assert.Equal("Student", fixture.Get(g => g.rank));

			// When the popup's time is up it goes, and does not come back
			fixture.Run(g => g.achievementTimeCount = 0);
			// With the timer at zero, two frames later no popup is shown, and it does not come
			// back for the same achievement.
			fixture.Frames(2);
			Assert.Null(fixture.Get(g => g.achievementToShow));
		}

		[Fact]
		public void MetBeforeTheStartDoesNotPopUp()
		{
			// Eight bytes of 1 record all eight Easy levels as cleared before the game starts, so
			// their achievements are met at load and none pops up.
			fixture.StartWith("EasyLevelProgress", 1, 1, 1, 1, 1, 1, 1, 1);
			fixture.Frames(2);
			Assert.Null(fixture.Get(g => g.achievementToShow));
			Assert.Equal(30, fixture.Get(g => g.achievementPoints));
			Assert.Equal("Explorer", fixture.Get(g => g.rank));
		}

		[Fact]
		public void WhatIsMetStaysMetAfterARestart()
		{
			fixture.StartWith("EasyLevelProgress", 1);
			for (int i = 0; i < 5; i++)
			{
				// Five taps on the credits spot reach the Credits screen.
				fixture.Tap(fixture.Get(g => g.creditsLocation));
			}
			Assert.Equal(GameState.Credits, fixture.Get(g => g.gameState));
			fixture.Frames(1);
			bool[] met = fixture.Get(g => g.achievementsList.Select(a => a.conditionMet).ToArray());
			// The met flags are taken before the restart, which builds a fresh MainGame over the
			// same store.
			fixture.Restart();
			Assert.Equal(met, fixture.Get(g => g.achievementsList.Select(a => a.conditionMet).ToArray()));
		}

		[Fact]
		public void ArrowsPageWithinTheList()
		{
			fixture.StartWith("EasyLevelProgress", 1);
			fixture.Tap(fixture.Get(g => g.AchievementsButton.DisplayRectangle));
			Assert.Equal(GameState.Achievements, fixture.Get(g => g.gameState));
			int count = fixture.Get(g => g.achievementsList.Count);
			// The first index of the last page of six: 13 entries give 12 / 6 * 6 = 12, and 12
			// entries give 11 / 6 * 6 = 6.
			int lastPage = (count - 1) / 6 * 6;
			Assert.True(lastPage > 0);

			fixture.Tap(fixture.Get(g => g.UpButton.DisplayRectangle));
			// On the first page, Up stays at 0.
			Assert.Equal(0, fixture.Get(g => g.startDrawAchievementsFrom));
			for (int page = 6; page <= lastPage; page += 6)
			{
				fixture.Tap(fixture.Get(g => g.DownButton.DisplayRectangle));
				Assert.Equal(page, fixture.Get(g => g.startDrawAchievementsFrom));
			}
			fixture.Tap(fixture.Get(g => g.DownButton.DisplayRectangle));
			// On the last page, Down does not move past it.
			Assert.Equal(lastPage, fixture.Get(g => g.startDrawAchievementsFrom));
			fixture.Tap(fixture.Get(g => g.UpButton.DisplayRectangle));
			Assert.Equal(lastPage - 6, fixture.Get(g => g.startDrawAchievementsFrom));
		}
	}
}
