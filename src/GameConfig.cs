/*
 * Holds game-wide settings in one singleton: gem, coin and play-limit tuning values, server
 * endpoint URLs and local storage folders. Each remote URL property joins the base address chosen
 * by the serialized activeDomain with a fixed path, so changing that one field redirects every
 * request. Each local path property builds a folder under the persistent or data path and creates
 * it when it is read. Start only logs the active domain.
 */
using UnityEngine;
using System;
using System.IO;
using Vexe.Runtime.Types;

// define your own category
[DefineCategoryAttribute("Expenses")]
[DefineCategoryAttribute("Local")]
[DefineCategoryAttribute("Remote")]
[DefineCategoryAttribute("Multiplayer")]
[DefineCategoryAttribute("Rewards")]
[DefineCategoryAttribute("Social")]
[Prefab("Singletons")]
public class GameConfig : Singleton<GameConfig>
{
	/// <summary>
	/// Selects which base address URLForPath puts in front of every endpoint path.
	/// </summary>
	enum Domain
	{
		LocalHost,
		RemoteProduction,
		RemoteDevelopment
	}

	/// <summary>
	/// If nothing is serialized, an enum field holds its first member, LocalHost.
	/// </summary>
	[Show][SerializeField]
	private Domain activeDomain;

	/// <summary>
	/// Endpoint paths relative to the server base; each starts with a slash because URLForPath
	/// concatenates them with no separator.
	/// </summary>
	string uploadLevelPath = "/Level/Upload";
	string randomLevelPath = "/Level/Random";
	string levelSolvedPath = "/Level/AddResult";
	string playerCommunityProgressReset = "/Player/ResetSolvedLevels";
	string levelLikePath = "/Level/Like";
	string levelDislikePath = "/Level/Dislike";
	/// <summary>
	/// Unlike the other endpoint paths this ends in a slash, so text appended to
	/// ServerSingleLevelURL lands directly after /Level/.
	/// </summary>
	string levelSinglePath = "/Level/" ;
	string levelsCreatedPath = "/Player/CreatedLevelsInPortal" ;
	string playerCreatePath = "/Player/CreateNew" ;
	string playerSyncFacebook = "/Player/SyncWithFacebook" ;
	string addFBInvite = "/FBInvite/Add" ;
	string playerUpdateProgress = "/Player/UpdateProgress";
	string messagesConsumePath = "/Message/Consume";
	string updatePushTokenPath = "/Player/UpdatePushToken";
	string playerFriendsPath = "/Player/FriendsAndMe";
	string playerFriendsTopScoresForLevelPath = "/Player/FriendsTopScoresForLevel" ;
	string playerUpdateOpenUDIDPath = "/Player/UpdateOpenUDID";
	string playerWithIDPath = "/Player/WithID";
	string levelDeletePath = "/Level/Delete";

	//local paths

	string localCommunityLevelsPath = "/CommunityLevels/";
	/// <summary>
	/// Local folder names; the three persistent ones are joined to Application.persistentDataPath,
	/// while the campaign path is joined to Application.dataPath.
	/// </summary>
	string localPlayerCreatedLevelsPath = "/CreatedLevels/";
	string localCampaignLevelsPath = "/binary-resources/levels" ;
	string localUnreadMessagesPath = "/Messages/";


	/// <summary>
	/// These costs and rewards are unsigned, so they cannot go negative; the int fields further
	/// down have no such limit.
	/// </summary>
	[ShowAttribute, CategoryAttribute("Expenses")]
	public uint gemsRequiredToPlayCommunityLevel = 1;
	[ShowAttribute, CategoryAttribute("Rewards")]
	public uint gemsRewardPerCommunityLevelLikes = 1;
	[ShowAttribute, CategoryAttribute("Rewards")]
	public uint gemsRewardOnFacebookLogin = 10;

	[ShowAttribute, CategoryAttribute("Multiplayer")]
	public int communityLevelBaseNumberOfTries = 15;
	[ShowAttribute, CategoryAttribute("Multiplayer")]
	public int maximumNumberOfCreatedLevelSlots = 3;
	[ShowAttribute, CategoryAttribute("Multiplayer")]
	public uint gemsRewardOnReplayShared = 3;

	[ShowAttribute, CategoryAttribute("Social")]
	public string facebookShareLink = "www.google.com";
	[ShowAttribute, CategoryAttribute("Social")]
	public string facebookShareDescription = "Can you beat my score?";
	[ShowAttribute, CategoryAttribute("Social")]
	public string facebookShareCaption = "Play Montezuma and find out!";

	[ShowAttribute, CategoryAttribute("Rewards")]
	public uint gemsDailyReward = 2;

	[ShowAttribute, CategoryAttribute("Multiplayer")]
	public float communityLevelValidationMinimumPlayTime=3;

	[ShowAttribute, CategoryAttribute("Expenses")]
	public int gemsRequiredToEarnMorePlayAttempts = 10;

	[ShowAttribute, CategoryAttribute("Expenses")]
	public int gemsRequiredToPlaceHint = 10;

	[ShowAttribute, CategoryAttribute("Rewards")]
	public uint gemsRewardOnVideoAdWatched = 2;

	[ShowAttribute, CategoryAttribute("Expenses")]
	public int gemsRequiredToUnlockLevelSlot = 12;

	/// <summary>
	/// Coin amounts per store pack, returned by CoinsForStoreAsset; unlike the fields above they
	/// carry no Show or Category attribute.
	/// </summary>
	public uint coinsFirstPackAmount = 40;
	public uint coinsSecondPackAmount = 150;
	public uint coinsThirdPackAmount = 400;


	/// <summary>
	/// Builds the full URL by plain concatenation of the per-domain base and the path. Any
	/// activeDomain value outside the three members falls to default and throws, so every Server
	/// property fails on read in that case.
	/// </summary>
	private string URLForPath(string path){

		switch (activeDomain) {
			case Domain.LocalHost:
				return "localhost:1337" + path;
			case Domain.RemoteProduction:
				return "http://game-api.example" + path;
			case Domain.RemoteDevelopment:
				return "http://game-api-dev.example" + path;
			default:
				throw new Exception("Invalid domain " + activeDomain);
		}
	}

	/// <summary>
	/// Each Server property below recomputes its URL on every read, so a change to activeDomain
	/// takes effect at the next access.
	/// </summary>
	[Show][CategoryAttribute("Remote")]
	public string ServerUploadLevelURL {
		get { return URLForPath(uploadLevelPath); }
	}

	[Show][CategoryAttribute("Remote")]
	public string ServerRandomLevelURL {
		get { return URLForPath(randomLevelPath); }
	}

	[Show][CategoryAttribute("Remote")]
	public string ServerAddLevelSolveResultURL {
		get { return URLForPath(levelSolvedPath); }
	}

	[Show][CategoryAttribute("Remote")]
	public string ServerResetPlayerCommunityProgressURL {
		get { return URLForPath(playerCommunityProgressReset); }
	}

	[Show][CategoryAttribute("Remote")]
	public string ServerLikeLevelURL {
		get { return URLForPath(levelLikePath); }
	}

	[Show][CategoryAttribute("Remote")]
	public string ServerDislikeLevelURL {
		get { return URLForPath(levelDislikePath); }
	}

	[Show][CategoryAttribute("Remote")]
	public string ServerSingleLevelURL {
		get { return URLForPath(levelSinglePath); }
	}

	[Show][CategoryAttribute("Remote")]
	public string ServerCreatedLevelsPath {
		get { return URLForPath(levelsCreatedPath); }
	}

	[Show][CategoryAttribute("Remote")]
	public string ServerPlayerCreateURL {
		get { return URLForPath(playerCreatePath); }
	}

	[Show][CategoryAttribute("Remote")]
	public string ServerPlayerSyncFacebookURL {
		get { return URLForPath(playerSyncFacebook); }
	}

	[Show][CategoryAttribute("Remote")]
	public string ServerAddFacebookInviteURL {
		get { return URLForPath(addFBInvite); }
	}

	[Show][CategoryAttribute("Remote")]
	public string ServerPlayerUpdateProgressURL {
		get { return URLForPath(playerUpdateProgress); }
	}

	[Show][CategoryAttribute("Remote")]
	public string ServerMessagesConsumeURL {
		get { return URLForPath(messagesConsumePath); }
	}

	[Show][CategoryAttribute("Remote")]
	public string ServerPlayerUpdatePushToken {
		get { return URLForPath(updatePushTokenPath); }
	}

	[Show][CategoryAttribute("Remote")]
	public string ServerPlayerFriendsURL {
		get { return URLForPath (playerFriendsPath); }
	}

	[Show][CategoryAttribute("Remote")]
	public string ServerPlayerFriendsTopScoresForLevelURL {
		get { return URLForPath (playerFriendsTopScoresForLevelPath); }
	}

	[Show][CategoryAttribute("Remote")]
	public string ServerPlayerUpdateOpenUDIDURL{
		get { return URLForPath (playerUpdateOpenUDIDPath); }
	}

	[Show][CategoryAttribute("Remote")]
	public string ServerPlayerWithIDURL{
		get { return URLForPath (playerWithIDPath); }
	}

	[Show][CategoryAttribute("Remote")]
	public string ServerDeleteLevelURL {
		get { return URLForPath(levelDeletePath); }
	}
	/// <summary>
	/// Creates the folder, with any missing parent folders, when absent, then returns the path
	/// unchanged; every Local getter therefore touches the file system on each read.
	/// </summary>
	private string EnsurePath(string path){
		bool pathExists = Directory.Exists (path);
		if (!pathExists) {
			Directory.CreateDirectory(path);
		}
		return path;
	}

	/// <summary>
	/// This one is private, so outside code reaches community level folders only through the two
	/// portal methods below.
	/// </summary>
	[Show][CategoryAttribute("Local")]
	private string LocalCommunityLevelsPath {
		get { return EnsurePath(Application.persistentDataPath + localCommunityLevelsPath) ; }
	}

	[Show][CategoryAttribute("Local")]
	public string LocalPlayerCreatedLevelsPath {
		get { return EnsurePath(Application.persistentDataPath + localPlayerCreatedLevelsPath) ; }
	}

	[Show][CategoryAttribute("Local")]
	public string LocalCampaignLevelsPath{
		get { return EnsurePath(Application.dataPath + localCampaignLevelsPath); }
	}

	[Show][CategoryAttribute("Local")]
	public string LocalUnreadMessagesPath{
		get { return EnsurePath(Application.persistentDataPath + localUnreadMessagesPath); }
	}

	private void Start ()
	{
		Singleton<AGLog>.Instance.Log ("GameConfig: Active Domain - " + activeDomain.ToString ());
	}

	/// <summary>
	/// Adds the portal Id as a subfolder with a trailing slash and creates it if needed; an Id of 7
	/// gives persistentDataPath followed by /CommunityLevels/7/.
	/// </summary>
	public string GetLocalCommunityLevelPathsForPortal (MultiplayerPortal portal)
	{
		return EnsurePath(Application.persistentDataPath + localCommunityLevelsPath + portal.Id + "/");
	}

	public string GetLocalLevelCommunityPathForPortal (Level level, MultiplayerPortal portal)
	{
		// Names the file after the level's localRandomIdentifier with a .bytes extension inside
		// that portal folder, e.g. identifier abc under portal 7 ends in
		// /CommunityLevels/7/abc.bytes.
		return GetLocalCommunityLevelPathsForPortal(portal) + level.localRandomIdentifier + ".bytes";
	}

	/// <summary>
	/// Maps the three coin-pack assets to their configured amounts; any other asset yields 0 coins
	/// instead of an error.
	/// </summary>
	public uint CoinsForStoreAsset(StoreAssets.StoreAsset asset)
	{
		switch(asset.Enum)
		{
		case StoreAssets.StoreAssetEnum.CoinsFirstPack:
			return coinsFirstPackAmount;
		case StoreAssets.StoreAssetEnum.CoinsSecondPack:
			return coinsSecondPackAmount;
		case StoreAssets.StoreAssetEnum.CoinsThirdPack:
			return coinsThirdPackAmount;
		}
		return (uint)0;
	}
}
