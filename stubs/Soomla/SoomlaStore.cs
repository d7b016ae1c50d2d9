// Stand-in for Soomla.Store's store, inventory and events (a billing service is not rebuilt): a purchase answers unpaid (cancelled).
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public class SoomlaStore
	{
		// Not part of Soomla, for tests only: when true the market answers a purchase as paid. Nothing else sets it.
		public static bool TestPurchasesSucceed = false;

		internal static Dictionary<string, PurchasableVirtualItem> itemsById = new Dictionary<string, PurchasableVirtualItem>();

		public static bool Initialized { get; private set; }

		public static bool Initialize(IStoreAssets storeAssets)
		{
			if (Initialized) {
				return false;
			}
			foreach (VirtualGood good in storeAssets.GetGoods()) {
				itemsById[good.ItemId] = good;
			}
			Initialized = true;
			return true;
		}

		// There is no market to ask: the items stay as the catalogue declares them and there are no past purchases to restore.
		public static void RefreshInventory()
		{
		}
	}

	public class StoreInventory
	{
		// The market's purchase flow: paid (OnMarketPurchase) or cancelled (OnMarketPurchaseCancelled).
		public static void BuyItem(string itemId)
		{
			PurchasableVirtualItem item = SoomlaStore.itemsById[itemId];
			if (SoomlaStore.TestPurchasesSucceed) {
				StoreEvents.OnMarketPurchase(item, "", new Dictionary<string, string>());
			} else {
				StoreEvents.OnMarketPurchaseCancelled(item);
			}
		}
	}

	public class StoreEvents
	{
		// The item, the purchase's payload and the market's extra information.
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate {};
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate {};
	}
}
