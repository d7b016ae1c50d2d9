// The world map: marks unlocked by campaign progress, a coin-locked mark, a mark entering its level, friends' progress pins.
using System;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldMapTests : GameTest
{
	static WorldMapSPLevelMark Mark(string level)
	{
		return Named<WorldMapSPLevelMark>(level);
	}

	[Fact]
	public void FinishedLevelsUnlockTheNextMarksCoinsLockOneAndAMarkEntersItsLevel()
	{
		LoadMapAndRegister();
		Assert.True(Mark("level1").markButton.interactable);
		Assert.False(Mark("level2").markButton.interactable);
		Assert.False(Named<Button>("Portal First").interactable);

		// finished as the level scene finishes it (one coin collected each), then back to the map
		Player.Instance.FinishedCampaignLevel(Mark("level1").Level, 1);
		Load("CampaignScene");
		Assert.True(Mark("level2").markButton.interactable);
		Assert.True(Named<Button>("Portal First").interactable);
		Assert.False(Mark("level3").markButton.interactable);
		Assert.Equal(MultiplayerPortal.PortalType.First, Player.Instance.HighesUnlockedMPPortalType);

		Player.Instance.FinishedCampaignLevel(Mark("level2").Level, 1);
		Player.Instance.FinishedCampaignLevel(Mark("level3").Level, 1);
		// a replay pays only the coins above the level's best
		Player.Instance.FinishedCampaignLevel(Mark("level1").Level, 1);
		Assert.Equal(3u, Player.Instance.CurrentAmountGems());
		Player.Instance.FinishedCampaignLevel(Mark("level1").Level, 2);
		Assert.Equal(4u, Player.Instance.CurrentAmountGems());
		Frames(70); // saved to disk; the game started again shows the same map
		Restart();
		Assert.Equal("4", Find<CollectedGems>().numberOfGemsText.text);
		// level 4 needs 5 coins: its mark carries the lock, and pressing it offers coins instead of the level
		Assert.Same(Mark("level4").transform, Find<MarkLocked>().transform.parent);
		Assert.Equal("5", Find<MarkLocked>().numberOfGemsNeededText.text);
		Press(Mark("level4").markButton);
		Assert.Equal("1", GetMoreCoins.Instance.amountNeededText.text);
		Assert.True(Showing(GetMoreCoins.Instance));
		Frames(5);
		Assert.Equal("CampaignScene", Application.loadedLevelName);

		Press(Mark("level2").markButton);
		Until(() => Application.loadedLevelName == "CampaignLevelScene");
		Assert.Equal("level2", ApplicationManager.Instance.LastSceneTransition.Level.campaignIdentifier);
	}

	[Fact]
	public void AFacebookFriendsLastCompletedLevelCarriesTheirPin()
	{
		// a friend who plays, known to the server with their Facebook id and progress, after one who has finished no level
		LocalFacebookUser savedUser = FB.LocalUser, friend = new LocalFacebookUser("3" + DateTime.Now.Ticks, "Friend", "friend@localhost");
		LocalFacebookUser newcomer = new LocalFacebookUser("4" + DateTime.Now.Ticks, "Newcomer", "newcomer@localhost");
		Server("/Player/SyncWithFacebook", "playerId", NewPlayer(), "FBUserId", newcomer.Id, "FBUserName", newcomer.Name, "fbFriendsUserIds", "[]", "email", newcomer.Email);
		string friendId = NewPlayer();
		Server("/Player/SyncWithFacebook", "playerId", friendId, "FBUserId", friend.Id, "FBUserName", friend.Name, "fbFriendsUserIds", "[]", "email", friend.Email);
		Server("/Player/UpdateProgress", "playerId", friendId, "numGems", "0", "lastCompletedLevelName", "level2");
		FB.LocalUser = new LocalFacebookUser("1" + DateTime.Now.Ticks, "Me", "me@localhost");
		FB.TestFriends.Add(newcomer);
		FB.TestFriends.Add(friend);
		try {
			LoadMapAndRegister();
			Assert.Null(Mark("level2").GetComponentInChildren<FriendProgressMapMark>());
			Press(Named<Button>("Facebook"));
			Until(() => Mark("level2").GetComponentInChildren<FriendProgressMapMark>() != null);
			Assert.Null(Mark("level1").GetComponentInChildren<FriendProgressMapMark>());
		}
		finally {
			FB.LocalUser = savedUser;
			FB.TestFriends.Remove(friend);
			FB.TestFriends.Remove(newcomer);
			FB.LogOut();
		}
	}
}
