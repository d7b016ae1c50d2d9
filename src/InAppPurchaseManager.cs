using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

// Sells the coin packs of StoreAssets through the Soomla store and rewards the player for a paid purchase.
public class InAppPurchaseManager : Singleton<InAppPurchaseManager> {

	private void Awake() {
		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
	}

	private void OnDestroy() {
		StoreEvents.OnMarketPurchase -= OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
	}

	public void Refresh() {
		if (!SoomlaStore.Initialized) {
			SoomlaStore.Initialize(new StoreAssets());
		} else {
			SoomlaStore.RefreshInventory();
		}
	}

	// Called by the coin pack buttons with the pack's product id
	public void Buy(string productId) {
		Refresh();
		StoreInventory.BuyItem(productId);
	}

	private void OnMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra) {
		uint coins = Singleton<GameConfig>.Instance.CoinsForStoreAsset(StoreAssets.AssetWithProductId(item.ItemId));
		Singleton<Player>.Instance.Reward(PlayerReward.WithGems(coins, PlayerReward.Origin.BoughWithRealMoney));
	}

	private void OnMarketPurchaseCancelled(PurchasableVirtualItem item) {
		AGLog.sLog("Purchase of " + item.ItemId + " cancelled");
	}
}
