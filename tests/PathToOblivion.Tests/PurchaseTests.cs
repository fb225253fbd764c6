/*
 * Checks the purchase screen of an easy level locked behind the in-app purchase. With no store
 * result, a purchase fails and a restore finds nothing. A product that StoreStandIn reports owned
 * unlocks the level through either button. MainGame.purchased is static and outlives each test, so
 * the test that owns the product resets it and the store in a finally block.
 */
using System;
using Plugin.InAppBilling;
using Xunit;
using static PathToOblivion.MainGame;

namespace PathToOblivion.Tests
{
	[Collection("Game")]
	public class PurchaseTests
	{
		readonly GameFixture fixture;

		public PurchaseTests(GameFixture fixture)
		{
			this.fixture = fixture;
		}

		// Taps an easy level that is purchase-locked on the Select Level screen; returns its index
		int TapLockedLevel()
		{
			fixture.Touch(fixture.Get(g => g.SelectLevelButton.DisplayRectangle));
			// Takes the first true in easyPurchaseLocked; if no level were locked, IndexOf would
			// give -1 and the thumbnail lookup would fail.
			int locked = fixture.Get(g => Array.IndexOf(g.easyPurchaseLocked, true));
			fixture.Touch(fixture.Get(g => g.thumbnailButtonList[locked].DisplayRectangle));
			return locked;
		}

		void OpenPurchaseScreen()
		{
			fixture.StartWith("EasyLevelProgress", 1);
			TapLockedLevel();
			Assert.Equal(GameState.PurchaseScreen, fixture.Get(g => g.gameState));
		}

		[Fact]
		public void PurchaseWithoutTheStoreLeavesTheLevelLocked()
		{
			OpenPurchaseScreen();
			fixture.Touch(fixture.Get(g => g.PurchaseButton.DisplayRectangle));
			Assert.Equal(0, MainGame.purchased);
			Assert.Equal("Purchase not completed.", fixture.Get(g => g.msgBoxText));
			fixture.Touch(fixture.Get(g => g.OKButton.DisplayRectangle));
			Assert.False(MainGame.msgBoxOpen);

			// Back through the menu: the level still asks for the purchase
			fixture.Touch(fixture.Get(g => g.OpenMenuButton.DisplayRectangle));
			// Tapping the same index lands on PurchaseScreen again, so the failed attempt unlocked
			// nothing.
			TapLockedLevel();
			Assert.Equal(GameState.PurchaseScreen, fixture.Get(g => g.gameState));
		}

		[Fact]
		public void RestoreFindsNothingToRestore()
		{
			OpenPurchaseScreen();
			fixture.Touch(fixture.Get(g => g.RestoreButton.DisplayRectangle));
			Assert.Equal(0, MainGame.purchased);
			Assert.True(MainGame.msgBoxOpen);
			Assert.Equal("No purchase to restore.", fixture.Get(g => g.msgBoxText));
		}

		/// <summary>
		/// Runs once for each button, and both paths read the same owned product.
		/// </summary>
		[Theory]
		[InlineData("Purchase")]
		[InlineData("Restore")]
		public void PurchaseReportedByTheStoreOpensTheLockedLevel(string button)
		{
			try
			{
				// The product is reported before the screen opens, so either button press finds it
				// owned.
				StoreStandIn.ReportOwned(MainGame.unlockProductId);
				OpenPurchaseScreen();
				fixture.Touch(fixture.Get(g => button == "Purchase" ? g.PurchaseButton.DisplayRectangle : g.RestoreButton.DisplayRectangle));
				Assert.Equal(1, MainGame.purchased);
				Assert.False(MainGame.msgBoxOpen);

				fixture.Touch(fixture.Get(g => g.BackButton.DisplayRectangle));
				Assert.Equal(GameState.SelectLevelScreen, fixture.Get(g => g.gameState));
				// The level is still marked in easyPurchaseLocked, so the thumbnail opens it
				// because purchased is 1, not because the lock array changed.
				int locked = fixture.Get(g => Array.IndexOf(g.easyPurchaseLocked, true));
				fixture.Touch(fixture.Get(g => g.thumbnailButtonList[locked].DisplayRectangle));
				Assert.Equal(GameState.GameLevel, fixture.Get(g => g.gameState));
				Assert.Equal(locked, fixture.Get(g => g.levelListTracker));
			}
			finally
			{
				// purchased lives for the process: back to the unpaid store and game the other tests expect
				StoreStandIn.ForgetOwned(MainGame.unlockProductId);
				MainGame.purchased = 0;
			}
		}
	}
}
