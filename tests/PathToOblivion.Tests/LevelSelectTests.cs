/*
 * Select Level tests, each starting a new run over one saved progress file and reaching the screen
 * by a real press and lift on its button. They check that a thumbnail opens its own level, that
 * clearing a fifth Easy level unlocks Medium and saves that, that a locked set names its condition
 * whether reached by button or swipe, and that a purchase-locked level opens the purchase screen.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;
using static PathToOblivion.MainGame;

namespace PathToOblivion.Tests
{
	[Collection("Game")]
	public class LevelSelectTests
	{
		readonly GameFixture fixture;

		public LevelSelectTests(GameFixture fixture)
		{
			this.fixture = fixture;
		}

		// A new run with these levels of the set cleared, on the Select Level screen
		void OpenSelectLevel(string progressFile, int cleared)
		{
			// One byte per level of the set; Array.Fill sets the first cleared of them to 1, so 4
			// gives {1,1,1,1,0,0,0,0}.
			byte[] progress = new byte[8];
			Array.Fill(progress, (byte)1, 0, cleared);
			fixture.StartWith(progressFile, progress);
			fixture.Touch(fixture.Get(g => g.SelectLevelButton.DisplayRectangle));
			Assert.Equal(GameState.SelectLevelScreen, fixture.Get(g => g.gameState));
		}

		[Fact]
		public void TappingAThumbnailPlaysThatLevel()
		{
			OpenSelectLevel("EasyLevelProgress", 1);
			Assert.Equal(LevelSet.Easy, fixture.Get(g => g.levelSet));
			Assert.Equal(fixture.Get(g => g.easyLevels.Count), fixture.Get(g => g.thumbnailInvisibleButtonList.Count));
			// The first level at index 2 or later that is not purchase-locked.
			int i = fixture.Get(g => Array.IndexOf(g.easyPurchaseLocked, false, 2));
			fixture.Touch(fixture.Get(g => g.thumbnailInvisibleButtonList[i].DisplayRectangle));
			Assert.Equal(GameState.GameLevel, fixture.Get(g => g.gameState));
			// levelNumber is one-based, so index i is level i + 1.
			Assert.Equal(i + 1, fixture.Get(g => g.levelNumber));
			// The == compares references, so the level played is the very array held in
			// easyLevels.
			Assert.True(fixture.Get(g => g.level == g.easyLevels[i]));
		}

		[Fact]
		public void FifthClearedEasyLevelUnlocksMediumForGood()
		{
			OpenSelectLevel("EasyLevelProgress", 4);
			Assert.False(fixture.Get(g => g.MediumButton.isActive));
			// With four levels cleared, the first open level at index 4 or later becomes the fifth
			// clear.
			int fifth = fixture.Get(g => Array.IndexOf(g.easyPurchaseLocked, false, 4));
			fixture.Touch(fixture.Get(g => g.thumbnailButtonList[fifth].DisplayRectangle));
			// What the level does when its last step is taken
			fixture.Run(g => g.UpdateLevel());
			Assert.True(fixture.Get(g => g.MediumButton.isActive));
			// Medium's unlock is saved as its own file holding the single byte 1.
			Assert.Equal(new byte[] { 1 }, fixture.SavedFile("MediumUnlocked"));

			// After the restart the same store still opens Medium, with no message box.
			fixture.Restart();
			fixture.Touch(fixture.Get(g => g.SelectLevelButton.DisplayRectangle));
			fixture.Touch(fixture.Get(g => g.MediumButton.DisplayRectangle));
			Assert.Equal(LevelSet.Medium, fixture.Get(g => g.levelSet));
			Assert.False(MainGame.msgBoxOpen);
		}

		[Fact]
		public void LockedSetNamesWhatUnlocksIt()
		{
			// Five Easy clears open Medium but not Hard.
			OpenSelectLevel("EasyLevelProgress", 5);
			fixture.Touch(fixture.Get(g => g.HardButton.DisplayRectangle));
			Assert.True(MainGame.msgBoxOpen);
			Assert.Equal("Complete 5 medium levels\nto unlock hard levels", fixture.Get(g => g.msgBoxText));
			Assert.Equal(LevelSet.Easy, fixture.Get(g => g.levelSet));
			fixture.Touch(fixture.Get(g => g.OKButton.DisplayRectangle));

			// A swipe from x 400 to x 80 at y 500 moves to the next set, here from Easy to Medium.
			fixture.Swipe(400, 80, 500);
			Assert.Equal(LevelSet.Medium, fixture.Get(g => g.levelSet));
			Assert.False(MainGame.msgBoxOpen);
			// The next swipe toward Hard is refused: the set stays Medium and the same message
			// shows.
			fixture.Swipe(400, 80, 500);
			Assert.Equal(LevelSet.Medium, fixture.Get(g => g.levelSet));
			Assert.True(MainGame.msgBoxOpen);
			Assert.Equal("Complete 5 medium levels\nto unlock hard levels", fixture.Get(g => g.msgBoxText));
		}

		[Fact]
		public void PurchaseLockedLevelOpensThePurchaseScreen()
		{
			// Bonus opens with 5 cleared hard levels
			OpenSelectLevel("HardLevelProgress", 5);
			fixture.Touch(fixture.Get(g => g.BonusButton.DisplayRectangle));
			Assert.Equal(LevelSet.Bonus, fixture.Get(g => g.levelSet));
			// The first bonus level that is purchase-locked.
			int locked = fixture.Get(g => Array.IndexOf(g.bonusPurchaseLocked, true));
			fixture.Touch(fixture.Get(g => g.thumbnailInvisibleButtonList[locked].DisplayRectangle));
			Assert.Equal(GameState.PurchaseScreen, fixture.Get(g => g.gameState));
		}
	}
}
