// The host's part: the world map's community panel (WorldPanel popup: rank toggles, my created levels, delete, unlock a slot, play random, create new).
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class CommunityPanelBuilder
{
	// Rank toggles: the rank shown and its portal
	static readonly (int rank, MultiplayerPortal.PortalType portal)[] Ranks = {
		(1, MultiplayerPortal.PortalType.First),
		(2, MultiplayerPortal.PortalType.Second),
		(3, MultiplayerPortal.PortalType.Third),
	};

	/// <summary>
	/// Builds the panel on the canvas and returns its WorldPanel, which the campaign builder hands
	/// to each portal mark. The getters, the rank toggles, the level list and the buttons all hang
	/// off this one object.
	/// </summary>
	public static WorldPanel Build(Transform canvas)
	{
		GameObject panelObject = UI("Community Panel", canvas, typeof(WorldPanel), typeof(CreatedLocalLevelsGetter), typeof(CreatedLiveLevelsJSONGetter));
		WorldPanel panel = panelObject.GetComponent<WorldPanel>();
		Popup popup = panelObject.GetComponent<Popup>();
		PopupClips(panelObject);
		panel.localLevelsGetter = panelObject.GetComponent<CreatedLocalLevelsGetter>();
		panel.liveLevelsGetter = panelObject.GetComponent<CreatedLiveLevelsJSONGetter>();

		// Every rank toggle joins this group, so at most one rank is on at a time; "Rank 2", for
		// example, carries rank 2 and the Second portal.
		ToggleGroup rankGroup = UI<ToggleGroup>("Ranks", panelObject.transform);
		foreach (var entry in Ranks) {
			GameObject rankObject = UI("Rank " + entry.rank, rankGroup.transform, typeof(Image), typeof(Toggle), typeof(CommunityRankSwitchButton));
			CommunityRankSwitchButton rank = rankObject.GetComponent<CommunityRankSwitchButton>();
			rank.rank = entry.rank;
			rank.portal = entry.portal;
			rank.image = rankObject.GetComponent<Image>();
			rank.toggle = rankObject.GetComponent<Toggle>();
			rank.toggle.targetGraphic = rank.image;
			rank.toggle.group = rankGroup;
			rank.text = Text("Label", rankObject.transform, "Rank " + entry.rank);
			rank.lockedSprite = new Sprite();
			rank.worldPanel = panel;
			// Each rank holds the panel and the panel's own Popup, the same one this builder gave
			// its clips.
			rank.containerPopup = popup;
		}

		// the list of my levels: live and local rows, one selectable at a time
		GameObject listObject = UI("Created Levels", panelObject.transform, typeof(ScrollRect), typeof(UIList));
		RectTransform content = UI<RectTransform>("Content", listObject.transform);
		BetterToggleGroup levelToggleGroup = content.gameObject.AddComponent<BetterToggleGroup>();
		listObject.GetComponent<ScrollRect>().content = content;
		GameObject template = UI("Level Entry", content, typeof(Image), typeof(CreatedLevelEntry));
		BetterToggle entryToggle = template.GetComponent<BetterToggle>();
		entryToggle.targetGraphic = template.GetComponent<Image>();
		// The row template's toggle and the delete button are both handed this same group.
		entryToggle.group = levelToggleGroup;
		CreatedLevelEntry entryRow = template.GetComponent<CreatedLevelEntry>();
		entryRow.likesText = Text("Likes", template.transform, "0");
		entryRow.playsText = Text("Plays", template.transform, "0");
		panel.createdLevelsList = listObject.GetComponent<UIList>();
		// UIList gets the row template, whose likes and plays labels start at 0.
		panel.createdLevelsList.listItemTemplate = template;

		panel.levelSlotsText = Text("Level Slots", panelObject.transform);

		DeleteLevelButton delete = Button("Delete Level", panelObject.transform).gameObject.AddComponent<DeleteLevelButton>();
		delete.levelToggleGroup = levelToggleGroup;
		delete.buttonText = Text("Label", delete.transform, "Delete");
		panel.deleteLevelButton = delete;

		Button unlock = Button("Unlock Level Slot", panelObject.transform);
		GemLockedButton unlockPrice = unlock.gameObject.AddComponent<GemLockedButton>();
		// The unlock price is counted under the AddCreateLevelSlot expense origin and shown on the
		// button; UnlockLevelSlotButton sits on the same object.
		unlockPrice.expenseOrigin = PlayerExpense.Origin.AddCreateLevelSlot;
		unlockPrice.numberOfRequiredGemsText = Text("Price", unlock.transform);
		panel.unlockLevelSlotButton = unlock.gameObject.AddComponent<UnlockLevelSlotButton>();

		// Both listeners are the panel's own methods, bound at build time.
		Button("Play Random Level", panelObject.transform, panel.PlayRandomLevel);
		Button("Create New Level", panelObject.transform, panel.CreateNewLevel);
		return panel;
	}
}
