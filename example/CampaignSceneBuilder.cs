// The host's part: CampaignScene, the world map (level and portal marks, HUD, inbox, sounds), as its scene file laid it out.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

public static class CampaignSceneBuilder
{
	// The campaign in map order: level file (Assets/binary-resources/levels/<name>.bytes), coins needed, the portal it leads to
	static readonly (string level, int coins, MultiplayerPortal.PortalType? portal)[] campaign = {
		("level1", 0, MultiplayerPortal.PortalType.First),
		("level2", 0, MultiplayerPortal.PortalType.Second),
		("level3", 0, MultiplayerPortal.PortalType.Third),
		("level4", 5, null),
	};

	/// <summary>
	/// Builds the scene in dependency order: the scene roots (camera, event system, sound, music,
	/// services), then the canvas holding CampaignScene and its scrolling map, the community panel,
	/// the marks, the locked-mark popup, the HUD with the inbox, the message overlay and the debug
	/// tools.
	/// </summary>
	public static void Build()
	{
		Add<Camera>("Main Camera", null).tag = "MainCamera";
		Node("EventSystem", null, typeof(EventSystem));
		AudioSource sfx = Add<AudioSource>("SFX Player", null);
		Add<SoundEffectsBetweenTransitions>("Sound Effects Between Transitions", null);
		MusicPlayer music = Add<MusicPlayer>("Music", null);
		music.shuffle = false;
		// Each track is a silent 60-second clip of 60 × 44100 = 2,646,000 samples.
		music.allMusicToPlay = new[] { Clip("Track 1", 60), Clip("Track 2", 60), Clip("Track 3", 60) };
		GameObject services = Node("Services", null, typeof(MessageService), typeof(DailyRewardManager), typeof(FriendsService));
		MessageService messages = services.GetComponent<MessageService>();
		// This one MessageService instance is shared by the daily rewards and, further down, by
		// the inbox panel, its detail and the inbox button.
		services.GetComponent<DailyRewardManager>().messageService = messages;

		RectTransform canvas = UI("Canvas", null, typeof(Canvas), typeof(GraphicRaycaster)).GetComponent<RectTransform>();
		canvas.sizeDelta = new Vector2(1024, 768);
		CampaignScene scene = canvas.gameObject.AddComponent<CampaignScene>();
		scene.canvas = canvas;
		scene.scrollRect = UI<ScrollRect>("World Map", canvas);
		// Map is both CampaignScene's map and the scroll rect's content, so every mark parented to
		// it scrolls with it. At 2048 by 1536 it is twice the 1024 by 768 canvas in each
		// direction.
		scene.map = scene.scrollRect.content = UI<RectTransform>("Map", scene.scrollRect.transform);
		scene.mapHeight = 1536;
		scene.map.sizeDelta = new Vector2(2048, scene.mapHeight);
		scene.sfxPlayer = sfx;
		scene.levelUnlockedClip = Clip("Level Unlocked", 1);
		scene.levelPlayClip = Clip("Level Play", 1);
		scene.friendsService = services.GetComponent<FriendsService>();
		scene.friendProgressMapMark = Prefabs.FriendProgressMark;
		// Built before the marks because each portal mark is handed this WorldPanel.
		WorldPanel worldPanel = CommunityPanelBuilder.Build(canvas);

		// The marks: each level mark leads to the next level and to its portal
		WorldMapMark next = null;
		// Walks the campaign backwards, so next already holds the following level's mark when a
		// mark is linked. With four entries, level4 gets no links, level3 links to its portal and
		// to level4, and after the loop next is level1's mark.
		for (int i = campaign.Length - 1; i >= 0; i--) {
			Button button = Button(campaign[i].level, scene.map);
			// Marks climb diagonally, 400 right and 250 up per level: level1 is at (300, 300) and
			// level4 at (1500, 1050), inside the map.
			button.GetComponent<RectTransform>().anchoredPosition = new Vector2(300 + 400 * i, 300 + 250 * i);
			WorldMapSPLevelMark mark = button.gameObject.AddComponent<WorldMapSPLevelMark>();
			mark.levelAsset = LevelSceneBuilder.CampaignLevelAsset(campaign[i].level);
			mark.numberOfRequiredGems = campaign[i].coins;
			mark.campaignScene = scene;
			mark.markButton = button;
			mark.MarkImage = button.GetComponent<Image>();
			// The label shows the 1-based level number, so i = 0 shows 1, and it is the one object
			// the mark is given to hide.
			mark.objectsToHide = new[] { Text("Number", button.transform, (i + 1).ToString()).gameObject };
			WorldMapMark levelMark = mark.GetComponent<WorldMapMark>();
			// The last level leads nowhere and gets an empty array rather than null.
			levelMark.connectedTo = next == null ? new WorldMapMark[0] : new[] { next };
			if (campaign[i].portal != null) {
				Button portalButton = Button("Portal " + campaign[i].portal, scene.map);
				// A portal sits 200 to the right of its level's mark and 100 below it, so level1's
				// First portal is at (500, 200).
				portalButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(500 + 400 * i, 200 + 250 * i);
				portalButton.interactable = false;
				WordMapMPPortalMark portal = portalButton.gameObject.AddComponent<WordMapMPPortalMark>();
				portal.portalType = campaign[i].portal.Value;
				portal.worldPanel = worldPanel;
				// Overwrites the single link set above: a level with a portal leads to the portal
				// first and then to the next level.
				levelMark.connectedTo = new[] { portal.GetComponent<WorldMapMark>(), next };
			}
			next = levelMark;
		}
		// CampaignScene gets level1's mark, the head of the chain built above.
		scene.firstLevel = next;
		MarkLocked markLocked = UI<MarkLocked>("Mark Locked", canvas);
		markLocked.numberOfGemsNeededText = Text("Gems Needed", markLocked.transform);

		// The HUD
		Transform hud = UI("HUD", canvas).transform;
		CollectedGems coins = UI<CollectedGems>("Coins", hud);
		coins.numberOfGemsText = Text("Amount", coins.transform);
		coins.differenceAmountText = Text("Difference", coins.transform);
		coins.gemsChangedAnimator = coins.gameObject.AddComponent<Animator>();
		Button("Get More Coins", hud).gameObject.AddComponent<GetMoreCoinsButton>();
		WatchVideoToEarnCoinsButton video = Button("Watch Video", hud).gameObject.AddComponent<WatchVideoToEarnCoinsButton>();
		video.button = video.GetComponent<Button>();
		video.rewardAmountText = Text("Reward", video.transform);
		// These listeners look up their singleton or player instance only when clicked, not while
		// the scene is built.
		Button("Settings", hud, () => Singleton<SettingsPopup>.Instance.Show());
		Button("Facebook", hud, () => Player.Instance.LoginWithFacebook());
		Button("Invite friends", hud, () => FBWrapper.Instance.InviteFriends("Come and play with me!"));
		MessageInboxPanel inbox = BuildInbox(canvas, messages);
		// The inbox is built before this button because the button's listener is the Show method
		// of the inbox's Popup.
		MessageInboxButton inboxButton = Button("Inbox", hud, inbox.GetComponent<Popup>().Show).gameObject.AddComponent<MessageInboxButton>();
		inboxButton.messageService = messages;
		inboxButton.sfxPlayer = sfx;
		inboxButton.newNotificationSFX = Clip("New Message", 1);
		AudioClip pressed = Clip("Button Pressed", 1);
		// Runs after every HUD button exists, so each of them, the inbox, video and coin buttons
		// included, gets a ButtonSound on the shared SFX player with one pressed clip. Buttons
		// outside the HUD get none here.
		foreach (Button button in hud.GetComponentsInChildren<Button>()) {
			ButtonSound sound = button.gameObject.AddComponent<ButtonSound>();
			sound.sfxPlayer = sfx;
			sound.buttonPressedClip = pressed;
		}

		MessageOverlay overlay = UI<MessageOverlay>("Message Overlay", canvas);
		overlay.messageText = Text("Text", overlay.transform);
		DebugToolsBuilder.Build(canvas);
	}

	// The inbox popup: the list of messages (toggles of one group, copied from a template) and the selected one's detail
	static MessageInboxPanel BuildInbox(Transform canvas, MessageService messages)
	{
		// Popup, BetterToggleGroup and MessageInboxPanel share one object, and the group found
		// here is the one the entry template's toggle joins.
		MessageInboxPanel inbox = UI("Inbox Panel", canvas, typeof(Popup), typeof(BetterToggleGroup), typeof(MessageInboxPanel)).GetComponent<MessageInboxPanel>();
		PopupClips(inbox.gameObject);
		inbox.messageService = messages;
		inbox.toggleGroup = inbox.GetComponent<BetterToggleGroup>();
		inbox.YouHaveNoMessagesRoot = Text("You Have No Messages", inbox.transform, "No messages").GetComponent<RectTransform>();
		inbox.YouHaveMessagesRoot = UI<RectTransform>("Messages", inbox.transform);
		inbox.messagesScrollRect = UI<ScrollRect>("List", inbox.YouHaveMessagesRoot);
		inbox.messagesList = UI<VerticalLayoutGroup>("Entries", inbox.messagesScrollRect.transform);
		inbox.messagesScrollRect.content = inbox.messagesList.GetComponent<RectTransform>();
		inbox.messageInboxEntryTemplate = UI<MessageInboxEntry>("Entry", inbox.messagesList.transform);
		inbox.messageInboxEntryTemplate.gameObject.AddComponent<BetterToggle>().group = inbox.toggleGroup;
		inbox.messageInboxEntryTemplate.TitleText = Text("Title", inbox.messageInboxEntryTemplate.transform);

		// The detail sits beside the list under YouHaveMessagesRoot and holds both the panel and
		// the MessageService.
		MessageInboxDetail detail = inbox.messageInboxDetail = UI<MessageInboxDetail>("Detail", inbox.YouHaveMessagesRoot);
		detail.messageService = messages;
		detail.inboxPanel = inbox;
		detail.NoMessageSelectedRoot = Text("No Message Selected", detail.transform, "Pick a message").GetComponent<RectTransform>();
		detail.AnyMessageSelectedRoot = UI<RectTransform>("Message", detail.transform);
		detail.titleText = Text("Title", detail.AnyMessageSelectedRoot);
		detail.bodyText = Text("Body", detail.AnyMessageSelectedRoot);
		detail.actionButton = Button("Action", detail.AnyMessageSelectedRoot).gameObject.AddComponent<MessageActionButton>();
		detail.actionButton.ButtonText = Text("Label", detail.actionButton.transform);
		detail.actionButton.GemsRoot = UI<RectTransform>("Coins", detail.actionButton.transform);
		detail.actionButton.GemsAmountText = Text("Amount", detail.actionButton.GemsRoot);
		// Close is bound to Hide on the same Popup whose Show the HUD's inbox button calls.
		Button("Close", inbox.transform, inbox.GetComponent<Popup>().Hide);
		return inbox;
	}
}
