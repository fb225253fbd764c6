// Stand-in for the billing plug-in (Plugin.InAppBilling), which the registry does not
// serve: only the members that MakePurchase and CheckIfPurchased call. There is no store
// here, so it answers unpaid: a purchase is never made and nothing is owned. Only a
// test's own call to StoreStandIn.ReportOwned makes it report a product as bought
// (ForgetOwned undoes that).
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling.Abstractions
{
	public enum ItemType { InAppPurchase, Subscription }

	public enum PurchaseState { Purchased, Canceled }

	public class InAppBillingPurchase
	{
		public string ProductId { get; set; }
		public PurchaseState State { get; set; }
	}

	public interface IInAppBilling
	{
		Task<bool> ConnectAsync();
		Task DisconnectAsync();
		Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload);
		Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
	}
}

namespace Plugin.InAppBilling
{
	public static class CrossInAppBilling
	{
		public static IInAppBilling Current { get; } = new StoreStandIn();
	}

	public class StoreStandIn : IInAppBilling
	{
		static readonly HashSet<string> owned = new HashSet<string>();

		// For tests only: the store reports this product as bought
		public static void ReportOwned(string productId)
		{
			owned.Add(productId);
		}

		// For tests only: back to the store as it ships
		public static void ForgetOwned(string productId)
		{
			owned.Remove(productId);
		}

		public Task<bool> ConnectAsync()
		{
			return Task.FromResult(true);
		}

		public Task DisconnectAsync()
		{
			return Task.CompletedTask;
		}

		// No payment can be taken here: only a product the store already reports is bought
		public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload)
		{
			InAppBillingPurchase purchase = null;
			if (owned.Contains(productId))
			{
				purchase = new InAppBillingPurchase { ProductId = productId, State = PurchaseState.Purchased };
			}
			return Task.FromResult(purchase);
		}

		public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
		{
			return Task.FromResult(owned.Select(id => new InAppBillingPurchase { ProductId = id, State = PurchaseState.Purchased }).ToList().AsEnumerable());
		}
	}
}
