// The host's part: the Resources prefabs the [Prefab] singletons are made from, and the other Resources.Load assets.
using System;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class Prefabs
{
	// Not a Resources asset: the map's friend pin, which CampaignScene copies (its builder takes it from here)
	public static FriendProgressMapMark FriendProgressMark { get; private set; }

	public static void Register()
	{
		EngineHost.RegisterResource("Singletons", Prefab("Singletons", typeof(ApplicationManager), typeof(GameConfig), typeof(Player),
			typeof(CommunityLevelDownloader), typeof(CommunityLevelIterator)));
		EngineHost.RegisterResource("Popup canvas", Prefab("Popup canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster), typeof(PopupCanvas)));
		// the loading screen's turning clip loops while it is shown, telling it at the end of each turn (half a second)
		GameObject loading = Prefab("Loading Screen Canvas", typeof(RectTransform), typeof(LoadingScreen));
		EngineHost.SetClipEvents(loading.GetComponent<Animator>(), "Show", 0.5f, "FinishedRotating");
		EngineHost.RegisterResource("Loading Screen Canvas", loading);

		// Generic Popup: a title and the yes/no buttons calling the popup's answers
		GenericPopup generic = PopupPrefab("Generic Popup", typeof(GenericPopup)).GetComponent<GenericPopup>();
		generic.popup = generic.GetComponent<Popup>();
		generic.TitleTextElement = Text("Title", generic.transform);
		generic.ConfirmButton = Button("Confirm", generic.transform, generic.popup.OnYesButtonClicked);
		generic.ConfirmButtonTextElement = Text("Text", generic.ConfirmButton.transform);
		generic.CancelButton = Button("Cancel", generic.transform, generic.popup.OnNoButtonClicked);
		generic.CancelButtonTextElement = Text("Text", generic.CancelButton.transform);
		EngineHost.RegisterResource("Generic Popup", generic.gameObject);

		// Get More Coins: the two titles and a button per coin pack of the store
		GetMoreCoins coins = PopupPrefab("Get More Coins", typeof(GetMoreCoins)).GetComponent<GetMoreCoins>();
		coins.normalTitleRectTransform = Text("Title", coins.transform, "Get more coins").GetComponent<RectTransform>();
		coins.justNeedRectTransform = UI<RectTransform>("Just Need", coins.transform);
		coins.amountNeededText = Text("Amount Needed", coins.justNeedRectTransform);
		foreach (StoreAssets.StoreAsset pack in new[] { StoreAssets.CoinsFirstPack, StoreAssets.CoinsSecondPack, StoreAssets.CoinsThirdPack }) {
			string productId = pack.ProductID;
			Button("Buy " + productId, coins.transform, () => Singleton<InAppPurchaseManager>.Instance.Buy(productId));
		}
		Button("Close", coins.transform, coins.GetComponent<Popup>().Hide);
		EngineHost.RegisterResource("Get More Coins", coins.gameObject);

		SettingsPopup settings = PopupPrefab("Settings Popup", typeof(SettingsPopup)).GetComponent<SettingsPopup>();
		settings.popup = settings.GetComponent<Popup>();
		Button("Close", settings.transform, settings.popup.Hide);
		EngineHost.RegisterResource("Settings Popup", settings.gameObject);

		foreach (string material in new[] { "ElementRedOverlayMaterial", "ElementDarkOverlayMaterial", "ElementWhiteOverlayMaterial" })
			EngineHost.RegisterResource(material, new Material(Shader.Find("Sprites/Default")) { name = material });

		FriendProgressMark = Prefab("Friend Progress Mark", typeof(RectTransform), typeof(FriendProgressMapMark)).GetComponent<FriendProgressMapMark>();
		FriendProgressMark.photoImage = UI<RawImage>("Photo", FriendProgressMark.transform);
	}

	static GameObject PopupPrefab(string name, Type component)
	{
		GameObject popup = Prefab(name, typeof(RectTransform), typeof(Popup), component);
		PopupClips(popup);
		return popup;
	}
}
