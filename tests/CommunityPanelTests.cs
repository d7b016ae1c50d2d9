// The community panel on the world map, and a campaign level cloned into the editor.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CommunityPanelTests : GameTest
{
	[Fact]
	public void PanelListsMyLevelsCollectsLikesOnceDeletesUnlocksSlotsAndPlaysOrCreates()
	{
		string me = LoadMapAndRegister();
		Player player = Player.Instance;
		// levels 1 and 2 finished: the map shows the first two portals (ranks 1 and 2)
		foreach (string level in new[] { "level1", "level2" })
			player.FinishedCampaignLevel(UnityEngine.Object.FindObjectsOfType<WorldMapSPLevelMark>().First(m => m.Identifier == level).Level, 0);
		Load("CampaignScene");
		MultiplayerPortal first = MultiplayerPortal.PortalFromType(MultiplayerPortal.PortalType.First);
		// a level of mine on the server, liked and played once by someone else, and one still on this device
		string live = UploadLevel(me, MultiplayerPortal.PortalType.First), other = NewPlayer();
		Server("/Level/Like", "playerId", other, "levelId", live);
		// The play is recorded with solved "0", yet it still counts as one play on my level.
		Server("/Level/AddResult", "playerId", other, "levelId", live, "secondsTook", "5", "numTries", "1", "secondsInPlayMode", "2",
			"numElementsUsed", "1", "numHintsUsed", "0", "maxElementsToUse", "1", "solved", "0");
		Level local = new Level();
		local.GenerateNewLocalIdentifier();
		string localPath = GameConfig.Instance.GetLocalLevelCommunityPathForPortal(local, first);
		// Written where the panel looks for this portal's local levels.
		local.ToPath(localPath);

		// the first portal's mark opens the panel; as its show animation starts the ranks update
		WordMapMPPortalMark mark = UnityEngine.Object.FindObjectsOfType<WordMapMPPortalMark>().First(m => m.portalType == MultiplayerPortal.PortalType.First);
		Press(mark.GetComponent<Button>());
		WorldPanel panel = mark.worldPanel;
		CommunityRankSwitchButton[] ranks = panel.GetComponentsInChildren<CommunityRankSwitchButton>();
		// Only two levels are finished, so the third rank stays locked and cannot be toggled.
		Assert.Equal(new[] { "Rank 1", "Rank 2", "Locked" }, ranks.Select(r => r.text.text));
		Assert.Equal(new[] { true, true, false }, ranks.Select(r => r.toggle.interactable));
		Assert.True(ranks[0].toggle.isOn);

		// my levels of the portal: the live one with its like and play, then the local one
		Transform content = panel.createdLevelsList.GetComponent<ScrollRect>().content;
		Func<CreatedLevelEntry[]> rows = () => content.GetComponentsInChildren<CreatedLevelEntry>();
		Until(() => rows().Length == 2);
		Assert.Equal(live, rows()[0].LiveLevelJSONObject.backendIdentifier);
		Assert.Equal(new[] { "1", "1", "0", "0" }, new[] { rows()[0].likesText.text, rows()[0].playsText.text, rows()[1].likesText.text, rows()[1].playsText.text });
		Assert.Equal("1/3", panel.levelSlotsText.text);
		// The like's coin is credited when the panel lists my levels, and only once.
		Assert.Equal(1u, player.CurrentAmountGems());  // the like's reward

		// rank 2 has none of my levels; back to rank 1, the like's reward is not given again
		Tap(ranks[1].toggle);
		Until(() => panel.levelSlotsText.text == "0/3" && rows().Length == 0);
		Tap(ranks[0].toggle);
		Until(() => rows().Length == 2);
		Assert.Equal(1u, player.CurrentAmountGems());

		// a slot costs 12 coins: refused with fewer (Get More Coins tells how many are missing), bought with 12
		Button unlock = panel.unlockLevelSlotButton.GetComponent<Button>();
		Press(unlock);
		Assert.Equal("1/3", panel.levelSlotsText.text);
		// A slot costs 12 coins. The player holds 1, so 12 - 1 = 11 are missing; 11 more make 12,
		// and the purchase leaves 0.
		Assert.Equal("11", GetMoreCoins.Instance.amountNeededText.text);
		player.Reward(PlayerReward.WithGems(11, PlayerReward.Origin.Unknown));
		Press(unlock);
		Assert.Equal("1/4", panel.levelSlotsText.text);
		Assert.Equal(0u, player.CurrentAmountGems());

		// delete the local level (its file), then the live one (on the server)
		Tap(rows()[1].GetComponent<Toggle>());
		Press(panel.deleteLevelButton.GetComponent<Button>());
		Until(() => rows().Length == 1);
		Assert.False(File.Exists(localPath));
		Tap(rows()[0].GetComponent<Toggle>());
		Press(panel.deleteLevelButton.GetComponent<Button>());
		Until(() => rows().Length == 0);
		Assert.Empty(Server("/Player/CreatedLevelsInPortal?playerId=" + me + "&portalId=" + first.Id).list);

		// play a random level of the portal made by someone else
		UploadLevel(other, MultiplayerPortal.PortalType.First);
		Press(ButtonNamed(panel, "Play Random Level"));
		Until(() => Application.loadedLevelName == "CommunityLevelSolveScene");
		Assert.NotEqual(me, ApplicationManager.Instance.LastSceneTransition.Level.createdByPlayerId);

		// back on the map, create a new level
		Load("CampaignScene");
		Press(UnityEngine.Object.FindObjectsOfType<WordMapMPPortalMark>().First(m => m.portalType == MultiplayerPortal.PortalType.First).GetComponent<Button>());
		Press(ButtonNamed(Find<WorldPanel>(), "Create New Level"));
		Until(() => Application.loadedLevelName == "CommunityLevelCreateScene");
		Assert.Equal(MultiplayerPortal.PortalType.First, MultiplayerPortal.CurrentType);

		// the player's file saved a moment later; after a restart the slot bought is still there, and the first portal's only
		Frames(90);
		Restart();
		// Slots are kept per portal: the first has 3 + 1 bought, the second still has 3.
		Assert.Equal(4, Player.Instance.GetNumAvailableLevelSlots(first));
		Assert.Equal(3, Player.Instance.GetNumAvailableLevelSlots(MultiplayerPortal.PortalFromType(MultiplayerPortal.PortalType.Second)));
	}

	static Button ButtonNamed(Component root, string name)
	{
		// Throws if no child button has that name.
		return root.GetComponentsInChildren<Button>().First(b => b.name == name);
	}

	[Fact]
	public void ACampaignLevelIsClonedIntoTheEditor()
	{
		LoadMapAndRegister();
		Press(Named<Button>("level1"));
		Until(() => Application.loadedLevelName == "CampaignLevelScene" && Find<LevelManager>().CurrentLevel != null);
		// Counted before cloning, so the clone can be checked to keep every layout element.
		int layout = Find<ElementPlacer>().GetNumLayoutElements();
		Press(Named<Button>("Clone level"));
		Until(() => Application.loadedLevelName == "CommunityLevelCreateScene" && Find<LevelManager>().CurrentLevel != null);

		// a level of the internal portal (every element), no longer the campaign's, saved among the internal portal's levels
		Level clone = Find<LevelManager>().CurrentLevel;
		Assert.Equal(MultiplayerPortal.PortalType.Internal, MultiplayerPortal.CurrentType);
		Assert.Equal("", clone.campaignIdentifier);
		Assert.Equal(Path.Combine(SaveFolder, "CommunityLevels", "1"), Path.GetDirectoryName(Path.GetFullPath(clone.localPath)));
		Assert.Equal(layout, Find<ElementPlacer>().GetNumLayoutElements());
	}
}
