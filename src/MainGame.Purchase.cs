using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;

namespace PathToOblivion
{
	public partial class MainGame : Game
	{
		// The store's product that unlocks all content
		public const string unlockProductId = "unlock_all";

		// purchased is 1 only when the store reports the purchase
		public async void MakePurchase()
		{
			IInAppBilling billing = CrossInAppBilling.Current;
			InAppBillingPurchase purchase = null;
			if (await billing.ConnectAsync())
			{
				purchase = await billing.PurchaseAsync(unlockProductId, ItemType.InAppPurchase, "");
				await billing.DisconnectAsync();
			}
			if (purchase != null && purchase.State == PurchaseState.Purchased)
			{
				purchased = 1;
			}
			else
			{
				NotificationMessageBox("Purchase not completed.");
			}
		}

		// Restore: purchased is 1 only when the store reports the product as owned
		public async void CheckIfPurchased()
		{
			IInAppBilling billing = CrossInAppBilling.Current;
			IEnumerable<InAppBillingPurchase> purchases = Enumerable.Empty<InAppBillingPurchase>();
			if (await billing.ConnectAsync())
			{
				purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);
				await billing.DisconnectAsync();
			}
			if (purchases.Any(p => p.ProductId == unlockProductId && p.State == PurchaseState.Purchased))
			{
				purchased = 1;
			}
			else
			{
				NotificationMessageBox("No purchase to restore.");
			}
		}
	}
}
