/*
 * Keeps one player's saved state and keeps it in step with a local file and a web backend: gems,
 * campaign and community progress, backend and Facebook ids, the push-notification choice and a
 * few flags. On Awake the state is read once from a versioned binary file. After that, each change
 * calls SaveToDiskWhenPossible, which batches writes into one save a second later. Start launches
 * coroutines that create the player in the backend if it has no id. Every ten seconds they then
 * upload gem or level changes, the device OpenUDID and the push token. Facebook login events grant
 * a one-time gem reward and run a sync that stores the Facebook user id, which friend queries wait
 * for.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using Clifton.Tools.Data;
using Vexe.Runtime.Types;
using UnityEngine.Advertisements;

[RequireComponent(typeof(PlayerCampaignProgress), typeof(PlayerCommunityProgress))]
[Prefab("Singletons")]
public class Player : Singleton<Player> {

	#region Events
	
	// Parameter if the amount of gems added
	public UnityAction<int> OnTotalGemsAmountChanged = delegate{};
	public UnityEvent OnFacebookLoginCompletedEvent = new UnityEvent();
	public UnityEvent OnFacebookLoginStartedEvent = new UnityEvent();
	public UnityEvent OnFacebookLoginFailedEvent = new UnityEvent();

	#endregion

	#region Properties

	/// <summary>
	/// Set once the Facebook login gems are granted and saved with the rest of the state, so the
	/// reward is given only once per saved state.
	/// </summary>
	public bool CollectedFacebookLoginReward { get; private set; }

	public bool ShowedCreateLevelTutorial {
		get {
			return showedCreateLevelTutorial;
		}
		set {
			showedCreateLevelTutorial = true;
			SaveToDiskWhenPossible();
		}
	}

	public MultiplayerPortal.PortalType? HighesUnlockedMPPortalType {
		get {
			return highesUnlockedMPPortalType;
		}
	}

	/// <summary>
	/// Reading throws while no id is known, so callers check ExistsInBackend or yield
	/// EnsureExistsInBackend first.
	/// </summary>
	public string BackendId {
		get {
			if(backendId == null){
				throw new Exception("Trying to access Player.BackenId without having one. Please make sure one is created in the backend by calling EnsureExistsInBackend and always confirm with IsSyncedWithBackend");
			}

			return backendId;
		}
	}

	[Show]
	string gameCenterId;

	[Show]
	string backendId;

	private PlayerCampaignProgress _campaignProgress;

	/// <summary>
	/// Resolved lazily from the component that RequireComponent guarantees, because Deserialize
	/// runs from Awake and needs it at once.
	/// </summary>
	private PlayerCampaignProgress CampaignProgress {
		get {
			if(_campaignProgress == null){
				_campaignProgress = this.GetComponent<PlayerCampaignProgress>();
			}
			return _campaignProgress;
		}
	}

	private PlayerCommunityProgress _communityProgress;
	private bool communityProgressLoaded;

	/// <summary>
	/// The loaded flag caches the lookup even when it returns null, while CampaignProgress looks
	/// again whenever its field is null.
	/// </summary>
	private PlayerCommunityProgress CommunityProgress {
		get {
			if(!communityProgressLoaded){
				_communityProgress = this.GetComponent<PlayerCommunityProgress>();
				communityProgressLoaded = true;
			}
			return _communityProgress;
		}
	}

	private bool checkedExistsPlayerProgressDirectory;

	[Show]
	bool deserialized;
	/// <summary>
	/// Set by every save request; SaveToDiskDelayed checks it after its wait.
	/// </summary>
	bool saveWhenPossible;

	/// <summary>
	/// Non-null only while a delayed save is pending, so further requests in that window just set
	/// the flag.
	/// </summary>
	IEnumerator saveWhenPossibleCurrentRoutine;

	[Show]
	private string facebookUserId;

	// This may not reflect the true state of things in the
	// backend, simply it is the last token sent to the backend
	private string pushToken;

	// This will be null until the users selection has
	// been recorded by the DeviceUtils
	private bool? acceptedPushNotifications;

	[Show]
	private int numberOfHintsUsed;

	// The OpenUDID is a a DID unique to a certain device
	// It's used to do asociate FB signups with the players
	// of our apps.
	private string acknowledgedOpenUDID;

	private DateTime? lastSessionDate;

	private string lastCompletedLevelName;

	private MultiplayerPortal.PortalType? highesUnlockedMPPortalType;

	private bool showedCreateLevelTutorial;

	private uint totalGemsCollected;

	// The current creation of a player in the backend
	// IEnumerator is there just to have it as private
	IEnumerator CurrentCreateInBackendRoutine;

	/// <summary>
	/// Returns null both when an id is already known and when a creation request is in flight, so
	/// callers that yield it just wait one frame.
	/// </summary>
	[Show]
	private Coroutine CreateInBackend() {
		if(backendId != null || CurrentCreateInBackendRoutine != null){
			return null;		// Already exists in backend
		}

		CurrentCreateInBackendRoutine = CreateInBackendRoutine();
		return StartCoroutine(CurrentCreateInBackendRoutine);
	}

	public bool ExistsInBackend() {
		return backendId != null;
	}

	/// <summary>
	/// Posts device country, language and platform; on success stores the returned "id" and
	/// schedules a save. The routine handle is cleared in both outcomes, so a failed attempt can be
	/// retried.
	/// </summary>
	private IEnumerator CreateInBackendRoutine() {
		WWWForm form = new WWWForm();
		form.AddField("countryCode", DeviceUtils.CountryCode());
		form.AddField("languageCode", DeviceUtils.LanguageCode());
		form.AddField("platform", DeviceUtils.Platform());

		AGWWW www = new AGWWW(Singleton<GameConfig>.Instance.ServerPlayerCreateURL, form);
		Coroutine<JSONObject> routine = www.PerformAndParseJSON(this);
		yield return routine.coroutine;

		if(string.IsNullOrEmpty(www.error)){
			JSONObject playerJSONObject = routine.Value;
			this.backendId = playerJSONObject["id"].str;
			SaveToDiskWhenPossible();
		}

		CurrentCreateInBackendRoutine = null;
	}

	/// <summary>
	/// Shared by every running EnsureExistsInBackendRoutine, so only one of them starts a creation
	/// request at a time.
	/// </summary>
	bool IsEnsuringPlayerExistsInBackend = false; // prevent race conditions

	public Coroutine EnsureExistsInBackend() {
		return StartCoroutine(EnsureExistsInBackendRoutine());
	}

	/// <summary>
	/// Polls every five seconds until an id exists; an attempt is skipped while offline or while
	/// another ensure loop holds the flag. Start and BackendUpdateCheckLoop each start one, so two
	/// loops can run together.
	/// </summary>
	private IEnumerator EnsureExistsInBackendRoutine() {
		InternetReachabilityChecker internetReachibilityChecker = Singleton<InternetReachabilityChecker>.Instance;
		while(!ExistsInBackend()){
			if(!IsEnsuringPlayerExistsInBackend){
				this.IsEnsuringPlayerExistsInBackend = true;
				if(internetReachibilityChecker.IsInternetReachable()) {
					yield return CreateInBackend();
				}
				this.IsEnsuringPlayerExistsInBackend = false;
			}
			yield return new WaitForSeconds(5.0f);
		}
	}
		
	/// <summary>
	/// Only for debug with no longer existing backendIds to force
	/// a Player.EnsureExistsInBackend() without having to reinstall
	/// your app
	/// </summary>
	/// <param name="newbackendId">The new backend identifier.</param>
	public void DEBUG_SwitchBackendIdentifier(string newbackendId) {
			this.backendId = newbackendId;	
	}

	public Coroutine<List<GamePlayer>> GetFriendPlayersIncludingSelf() {
		return this.StartCoroutine<List<GamePlayer>>(GetFriendPlayersRoutine());
	}

	/// <summary>
	/// Waits frame by frame for both a backend id and a Facebook user id, which
	/// SendFacebookInfoToBackendRoutine sets, so it keeps waiting for a player who never syncs
	/// Facebook.
	/// </summary>
	private IEnumerator GetFriendPlayersRoutine() {
		// while we do not exist in the backend wait
		while(!ExistsInBackend()){
			yield return null;
		}

		while(string.IsNullOrEmpty(facebookUserId)){
			yield return null;
		}

		WWWForm form = new WWWForm();
		form.AddPlayerId(this);

		AGWWW request = new AGWWW(Singleton<GameConfig>.Instance.ServerPlayerFriendsURL, form);
		Coroutine<JSONObject> routine = request.PerformAndParseJSON(this);
		yield return routine.coroutine;

		if(request.errorOcurred){
			// On a failed request the coroutine yields null here rather than an empty list.
			yield return null; //return a null
		}else {
			JSONObject friendJSON = routine.Value;
			List<JSONObject> resJSONAsList = friendJSON.list;
			List<GamePlayer> players = new List<GamePlayer>();
			// Each array element becomes one GamePlayer; the list holds the local player only if
			// the server response includes it.
			for(int i = 0; i < resJSONAsList.Count; i++){
				players.Add(GamePlayer.FromJSONObject(resJSONAsList[i]));
			}
			yield return players;
		}
	}

	#endregion

	#region Level Completion

	public int NumberOfTriesLeftInLevel(Level level)
	{
		// Community levels get the fixed configured count instead of stored per-level progress.
		if (level.IsCommunityLevel ())
		{
			// In community levels, we dont make use of the callengemode as the player is allowed to fail up to a certain number of time before being prevented
			// from starting the level again.
			return Singleton<GameConfig>.Instance.communityLevelBaseNumberOfTries;
		}
		else
		{
			return CampaignProgress.NumberOfTriesLeftInLevel(level);
		}
	}

	#endregion

	/// <summary>
	/// Loading in Awake makes saved state available to other objects' Start; the call in Start then
	/// does nothing because of the deserialized flag.
	/// </summary>
	private void Awake() {
		LoadFromDisk();
	}

	private void Start() {
		LoadFromDisk();

		// so the HUD gemCounter can update from here
		if(OnTotalGemsAmountChanged != null) {
			// A zero change prompts listeners such as the HUD gem counter to show the loaded
			// total.
			OnTotalGemsAmountChanged (0);
		}

		if (ExistsInBackend ())
		{
			Singleton<AGLog>.Instance.Log("Player id: " + BackendId);
		}

		// Not yielded; this loop runs in the background, and BackendUpdateCheckLoop waits on its
		// own copy.
		EnsureExistsInBackend ();

		Singleton<FBWrapper>.Instance.OnLoginCompletedEvent.AddListener(OnFacebooLogin);
		Singleton<FBWrapper>.Instance.OnLoginFailedEvent.AddListener(OnFacebooLoginFailed);
		Singleton<FBWrapper>.Instance.OnInviteRequestEvent.AddListener(HandleOnFacebookInviteRequestEvent);

		StartCoroutine(BackendUpdateCheckLoop());
	}

	#region Serialization

	[ShowAttribute]
	private void LoadFromDisk() {
		// The flag is set even when the file is missing or reading fails, since Deserialize
		// catches its own exceptions; WaitForDeserialization depends on this.
		if(!this.deserialized){
			Deserialize();
			this.deserialized = true;
		}
	}

	/// <summary>
	/// Written first in the file; Deserialize reads it back, uses it to skip fields older files
	/// lack, and passes it to the progress components.
	/// </summary>
	const  int serializeVersion = 15;

	/// <summary>
	/// Saves to disk.
	/// </summary>
	[ShowAttribute]
	private void SaveToDisk() {
		// FileMode.Create truncates an existing file, so each save rewrites the whole record. The
		// field order here must match the read order in Deserialize exactly.
		using (FileStream fs = new FileStream(serializationPath(), FileMode.Create)) {
			using (RawSerializer serializer = new RawSerializer(fs)) {
				serializer.Serialize(serializeVersion); // save version as int
				serializer.SerializeNullable(gameCenterId);
				CampaignProgress.Serialize(serializer);
				CommunityProgress.Serialize(serializer);
				serializer.Serialize(totalGemsCollected);
				serializer.SerializeNullable(backendId);
				serializer.SerializeNullable(facebookUserId);
				serializer.Serialize(CollectedFacebookLoginReward);
				serializer.SerializeNullable(pushToken);
				serializer.SerializeNullable(acceptedPushNotifications);
				serializer.Serialize(numberOfHintsUsed);
				serializer.SerializeNullable(acknowledgedOpenUDID);
				// The stored session date is the moment of saving, not the lastSessionDate field.
				serializer.Serialize(DateTime.Now.ToBinary());
				serializer.SerializeNullable(lastCompletedLevelName);
				// The enum is stored as a nullable int so an unset portal round-trips as null.
				serializer.SerializeNullable(highesUnlockedMPPortalType != null ? (int?)highesUnlockedMPPortalType : null);
				serializer.Serialize(showedCreateLevelTutorial);
			}
		}
	}

	private string serializationPath () {
		// The Player folder under persistentDataPath is checked and created at most once per
		// instance, on first use.
		string filePath = Application.persistentDataPath + "/Player/instance.bytes";
		if (!checkedExistsPlayerProgressDirectory) {
			bool directoryExsits = Directory.Exists(Path.GetDirectoryName(filePath));
			if (!directoryExsits) {
				Directory.CreateDirectory(Path.GetDirectoryName(filePath));
			}
			checkedExistsPlayerProgressDirectory = true;
		}

		return filePath;
	}

	/// <summary>
	/// Deserialize from disk
	/// </summary>
	public void Deserialize() {
		String path = serializationPath();
		// No file means a fresh player; all fields keep their defaults.
		if (!File.Exists(path)) {
			return;
		}
		try{
			using (FileStream fs = new FileStream(path, FileMode.Open)) {
				using (RawDeserializer d = new RawDeserializer(fs)) {
					int version = d.DeserializeInt();
					d.DeserializeNullableTo(ref gameCenterId);
					CampaignProgress.Deserialize(d, version);
					CommunityProgress.Deserialize(d, version);
					totalGemsCollected = d.DeserializeUInt();
					d.DeserializeNullableTo(ref backendId);
					d.DeserializeNullableTo(ref facebookUserId);
					CollectedFacebookLoginReward = d.DeserializeBool();
					// Each check stops reading where a file of that version ends; returning inside
					// the using blocks still closes the stream. Example: a version 4 file restores
					// the push token and push acceptance, but hints used stays 0.
					if (version < 3) {
						return;
					}
					d.DeserializeNullableTo(ref pushToken); 
					if (version < 4) {
						return;
					}
					d.DeserializeNullableTo(ref acceptedPushNotifications);
					if (version < 5) {
						return;
					}
					numberOfHintsUsed = d.DeserializeInt();
					if (version < 6) {
						return; // added acknowledgedOpenUDID
					}
					d.DeserializeNullableTo(ref acknowledgedOpenUDID);
					if (version < 7) {
						return; 
					}
					var dateInLongs = d.DeserializeLong ();
					lastSessionDate = DateTime.FromBinary (dateInLongs);
					if (version < 8) {
						return;
					}
					d.DeserializeNullableTo(ref this.lastCompletedLevelName);
					// Files of versions 8 to 11 carry nothing after the last completed level name.
					if (version < 12) {
						return;
					}
					int? highestPortalTypeOrNull = null;
					d.DeserializeNullableTo(ref highestPortalTypeOrNull);
					// Only a stored value overwrites the field; a stored null leaves it unchanged.
					if (highestPortalTypeOrNull.HasValue) {
						highesUnlockedMPPortalType = (MultiplayerPortal.PortalType) highestPortalTypeOrNull.Value;
					}
					if (version < 13) {
						return;
					}
					showedCreateLevelTutorial = d.DeserializeBool ();
				}
			}
		} catch (Exception e) {
			// Fields read before the failure keep their loaded values; the rest keep their
			// defaults.
			Singleton<AGLog>.Instance.LogError(string.Format("Error deserializing the player's information. This probably happened because the fields changed from the last serialization: {0} ", e.ToString()));
		}
	}

	#endregion

	public static string GetUniqueGeneratedID() {
		System.Random rnd = new System.Random();
		// The reference point is 1 January 1970 08:00 UTC rather than Unix epoch midnight.
		DateTime originTime = new DateTime( 1970,1,1,8,0,0,DateTimeKind.Utc );
		double transTime = ( DateTime.UtcNow - originTime ).TotalSeconds;

		// Joins the system language, seconds since that reference, Time.time in microseconds and a
		// random number below one billion, each number in hex, with dashes between. Example: a
		// Time.time of 2.5 gives 2500000, written as 2625A0.
		var retValue = Application.systemLanguage + "-" + string.Format("{0:X}", Convert.ToInt32(transTime)) + "-" + string.Format("{0:X}", Convert.ToInt64(Time.time * 1000000)) + "-" + string.Format("{0:X}", rnd.Next(1000000000));
		return retValue;
	}

	#region Player State Query

	public uint CurrentAmountGems() {
		return totalGemsCollected;
	}

	public CommunityLiveLevelResults GetLevelCommunityResults(string levelBackendIdentifier) {
		return this.CommunityProgress.GetLevelResults(levelBackendIdentifier);
	}

	public void UpdateLiveLevelCommunityResultsFromArray(MultiplayerPortal portal, LevelArrayJsonObject array) {
		CommunityProgress.UpdateLiveLevelsResultsFromArray(array, portal);
		SaveToDiskWhenPossible();
	}

	public PlayerReward GetUncollectedRewardFoCommunityLevel(string levelIdentifier) {
		return CommunityProgress.GetUncollectedRewardForLevel(levelIdentifier);
	}
	#endregion

	#region Player Reward & Spending

	/// Reward the user with gems for his/her play
	public void Reward(PlayerReward reward) {
		// Analytics are told before gems are added; RewardForCreatedCommunityLevel skips analytics
		// and instead marks the level's reward as collected.
		Singleton<AnalyticsTracker>.Instance.OnPlayerRewarded(reward);
		AddGems(reward.Gems);
	}

	public void RewardForCreatedCommunityLevel(PlayerReward reward, string levelBackendIdentifier) {
		AddGems(reward.Gems);
		CommunityProgress.MarkLevelRewardAsCollected(levelBackendIdentifier);
	}

	private void AddGems(uint amount) {
		ChangeGems(totalGemsCollected + amount);
	}

	/// <summary>
	/// A cost equal to the current balance is allowed.
	/// </summary>
	public bool CanSpend(PlayerExpense expense) {
		return HasAtLeastGems(expense.Gems);
	}

	/// Spend some gems on an expense
	public void Spend(PlayerExpense expense) {
        Singleton<AnalyticsTracker>.Instance.OnPlayerSpent(expense);
		SubtractGems(expense.Gems);
	}

	private void SubtractGems(uint amount) {
		ChangeGems(totalGemsCollected - amount);
	}

	private void SpendGems(uint amount){
		ChangeGems(totalGemsCollected - amount);
	}
	
	private bool CanSubtractGems(uint amount)
	{
		return amount <= totalGemsCollected;
	}

	private bool HasAtLeastGems(uint amount)
	{
		return CanSubtractGems(amount);
	}
		
	[ShowAttribute]
	private void ChangeGems(uint newGems){
		uint oldGems = totalGemsCollected;
		// Assigned before the event fires, so listeners reading CurrentAmountGems see the new
		// total.
		totalGemsCollected = newGems;
		SaveToDiskWhenPossible();
		// so the HUD gemCounter can update from here
		OnTotalGemsAmountChanged((int)(totalGemsCollected - oldGems));
	}

	#endregion
		
	#region Level Completion

	/// Check if a level has been already completed
	public bool IsCampaignLevelFinished(Level level) {
		return CampaignProgress.IsLevelFinished(level);
	}

	/// Unlock a level so we remember it
	public void UnlockCampaignLevel(Level level) {
		CampaignProgress.UnlockLevel(level);
	}

	public void DeleteCampaignLevelProgress(Level level)
	{
		CampaignProgress.DeleteLevelProgress(level);
		// Written immediately rather than through the delayed save.
		SaveToDisk();
	}

	public uint GetTotalCollectedGems()
	{
		return totalGemsCollected;
	}

	public int GetMaximumNumberOfCollectedGemsInCampaignLevel(Level level)
	{
		return CampaignProgress.GetMaximumNumberOfCollectedGemsInLevel(level);
	}

	public void FinishedCampaignLevel(Level currentLevel, byte collectedStars)
	{
		// Must be read before CampaignProgress.FinishedLevel records the finish, or a first
		// completion would look like a replay.
		var isCompleting = !CampaignProgress.IsLevelFinished(currentLevel);
		if (isCompleting)
		{
			lastCompletedLevelName = currentLevel.campaignIdentifier;
			SaveToDiskWhenPossible ();

			// The push prompt appears on the first completion of "level30" only if the player has
			// never answered a push question.
			if (isCompleting && currentLevel.campaignIdentifier == "level30" && !AlreadyAskedPlayerForPushPermission())
			{
				ShowAskForPushTokenPopupDueToProgress ();	
			}
		}
		CampaignProgress.FinishedLevel (currentLevel, collectedStars);
		
	}

	public void QuitCampaignLevel(Level levelQuit, int numberOfTriesRemaining)
	{
		CampaignProgress.QuitCampaignLevel(levelQuit, numberOfTriesRemaining);
	}

	public void UpdateNumberOfTriesInLevel(Level level, int numberOfTriesRemaining)
	{
		CampaignProgress.UpdateNumberOfTriesInLevel(level, numberOfTriesRemaining);
	}

	public int NumberOfHintsUsed() {
		return this.numberOfHintsUsed;
	}

	public void OnHintUsed() {
		numberOfHintsUsed++;
	}

	#endregion

	#region Serialize methods
	
	public void SaveToDiskWhenPossible() {
		// Requests within the one-second wait collapse into one write: a call at 0 s and another
		// at 0.4 s produce a single save at about 1 s.
		this.saveWhenPossible = true;
		if(this.saveWhenPossibleCurrentRoutine != null){
			return;
		}

		this.saveWhenPossibleCurrentRoutine = SaveToDiskDelayed();
		StartCoroutine(this.saveWhenPossibleCurrentRoutine);
	}

	private IEnumerator SaveToDiskDelayed() {
		yield return new WaitForSeconds(1.0f); // Wait and save once
		// Cleared before saving, so a request that arrives afterwards starts a new delayed routine
		// instead of being dropped.
		this.saveWhenPossibleCurrentRoutine = null;
		if(this.saveWhenPossible){
			SaveToDisk();
		}
	}

	#endregion

	#region Facebook

	public void ForceFBSync() {
		StartCoroutine(OnFacebookLoginRoutine());
	}

	private void OnFacebooLogin() {
		// On login completion this first offers push notifications if never asked, then grants the
		// one-time reward, then syncs with the backend.
		if(!AlreadyAskedPlayerForPushPermission()){
			ShowAskForPushTokenPopupDueToUploadOrFacebookLogin();
		}

		if(!CollectedFacebookLoginReward){
			CollectFacebookLoginReward ();
		}

		StartCoroutine (OnFacebookLoginRoutine ());
	}

	private void OnFacebooLoginFailed() {
		OnFacebookLoginFailedEvent.Invoke ();
	}

	private IEnumerator OnFacebookLoginRoutine() {
		yield return SendFacebookInfoToBackend ();
	}

	private Coroutine SendFacebookInfoToBackend() {
		return StartCoroutine(SendFacebookInfoToBackendRoutine());
	}

	/// <summary>
	/// Sends the player id, Facebook id, name, email and the friends who have the game. A missing
	/// user or friend list, or a failed request, raises OnFacebookLoginFailedEvent. On success it
	/// stores the returned FBUserId and raises OnFacebookLoginCompletedEvent.
	/// </summary>
	private IEnumerator SendFacebookInfoToBackendRoutine() {
		OnFacebookLoginStartedEvent.Invoke ();
	
		Coroutine<FBWrapper.FBUser> fbUserRoutine = Singleton<FBWrapper>.Instance.GetCurrentFBUser ();
		yield return fbUserRoutine.coroutine;

		FBWrapper.FBUser fbUser = fbUserRoutine.Value;
		if (fbUser == null) {
			AGLog.sLogError (AGLog.Topic.Facebook, "GetCurrentFBUser failed to retrieve a user");
			OnFacebookLoginFailedEvent.Invoke ();
			yield break;
		}

		Coroutine<List<FBWrapper.FBUser>> fbFriendsRoutine = Singleton<FBWrapper>.Instance.GetFriendsWithGameInstalled ();
		yield return fbFriendsRoutine.coroutine;

		List<FBWrapper.FBUser> fbFriends = fbFriendsRoutine.Value;
		if (fbFriends == null) {
			AGLog.sLogError (AGLog.Topic.Facebook, "GetCurrentFBUser failed friends");
			OnFacebookLoginFailedEvent.Invoke ();
			yield break;
		}

		WWWForm form = new WWWForm();
		form.AddPlayerId(this);
		form.AddFBUserId(fbUser);
		form.AddFBUserName(fbUser);
		form.AddFBFriends(fbFriends);
		form.AddFBEmail(fbUser);

		AGWWW request = new AGWWW(Singleton<GameConfig>.Instance.ServerPlayerSyncFacebookURL, form);
		Coroutine<JSONObject> jsonRoutine = request.PerformAndParseJSON(this);
		yield return jsonRoutine.coroutine;

		if (!request.errorOcurred) {
			JSONObject playerJSONObject = jsonRoutine.Value;
			// IsLoggedInWithFacebook checks this id, and GetFriendPlayersRoutine waits for it.
			this.facebookUserId = playerJSONObject ["FBUserId"].str;
			SaveToDiskWhenPossible ();

			OnFacebookLoginCompletedEvent.Invoke ();
		} else {
			OnFacebookLoginFailedEvent.Invoke ();
		}
	}

	private void HandleOnFacebookInviteRequestEvent(FBWrapper.FBInviteRequest inviteRequest) {
		WWWForm form = new WWWForm();
		form.AddPlayerId(this);
		form.AddField("to", inviteRequest.toUserIDsJSONString);
		form.AddField("requestId", inviteRequest.ID);
		AGWWW w = new AGWWW(Singleton<GameConfig>.Instance.ServerAddFacebookInviteURL, form);
		// Nothing examines the response.
		w.Perform(this);
	}

	public bool IsLoggedInWithFacebook () {
		return !String.IsNullOrEmpty(this.facebookUserId);
	}

	public Coroutine LoginWithFacebook () {
		return Singleton<FBWrapper>.Instance.LogIn();
	}

	private void CollectFacebookLoginReward()
	{
		var reward = Singleton<GameConfig>.Instance.gemsRewardOnFacebookLogin;
		Reward(PlayerReward.WithGems(reward, PlayerReward.Origin.FacebookLogin));
		// Set after Reward, whose gem change already scheduled a delayed save; that save, a second
		// later, includes this flag.
		this.CollectedFacebookLoginReward = true;
	}

	#endregion

	#region Backend Sync

	IEnumerator BackendUpdateCheckLoop() {
		// The backend id must exist before the loop sends any form carrying the player id.
		yield return EnsureExistsInBackend(); //Ensure the player is created in the backend before doing anything
		WaitForSeconds waitTime = new WaitForSeconds(10.0f);

		while(true)
		{
			uint oldAmountGems = CurrentAmountGems();
			var oldLastLevelCompletedName = this.lastCompletedLevelName;
			yield return waitTime;
			uint amountGems = CurrentAmountGems();
			var newLastCompletedLevelName = this.lastCompletedLevelName;

			// Progress is uploaded when gems changed in the last ten seconds, or when the last
			// completed level changed between two non-null names; a first completion from null
			// alone does not trigger an upload.
			if(amountGems != oldAmountGems || (oldLastLevelCompletedName != null && newLastCompletedLevelName != null && !newLastCompletedLevelName.Equals(oldLastLevelCompletedName)))
			{
				StartCoroutine (SendUpdateProgressToBackendRoutine ());
			}

			string openUDID;
			if (ShouldSendOpenUDIDToBackend (out openUDID)) {
				StartCoroutine (SendOpenUDIDToBackendRoutine (openUDID));	
			}

			CheckForUpdatedToken ();
		}
	}

	/// <summary>
	/// Returns true only while no OpenUDID has been acknowledged and the SDK reports a non-empty
	/// one; the out value is null when one is already acknowledged.
	/// </summary>
	private bool ShouldSendOpenUDIDToBackend (out string openUDID) {
		if (this.acknowledgedOpenUDID != null) {
			openUDID = null;
			return false;
		}
		openUDID = Singleton<AppSalesSDK>.Instance.GetOpenUDID ();
		if (string.IsNullOrEmpty (openUDID)) {
			return false;
		}
		return true;
	}

	private IEnumerator SendOpenUDIDToBackendRoutine(string openUDID)  {
		WWWForm form = new WWWForm();
		form.AddOpenUDID(openUDID);
		form.AddPlayerId (this);

		AGWWW request = new AGWWW(Singleton<GameConfig>.Instance.ServerPlayerUpdateOpenUDIDURL, form);
		Coroutine<JSONObject> jsonRoutine = request.PerformAndParseJSON(this);
		yield return jsonRoutine.coroutine;

		JSONObject json = jsonRoutine.Value;
		// Only a parsed response records the acknowledgement; otherwise the next loop cycle tries
		// again.
		if (json != null){
			this.acknowledgedOpenUDID = json ["openUDID"].str;
			SaveToDiskWhenPossible ();
		}
	}

	private IEnumerator SendUpdateProgressToBackendRoutine() {
		WWWForm form = new WWWForm();
		form.AddNumGems(this);
		form.AddPlayerId(this);
		form.AddLastCompletedLevel(this);

		AGWWW request = new AGWWW(Singleton<GameConfig>.Instance.ServerPlayerUpdateProgressURL, form);
		yield return request.Perform(this);
	}

	#endregion

	#region Push Notifications

	/// <summary>
	/// Runs every loop cycle; UpdatePushTokenInBackendRoutine skips a token equal to the last one
	/// the backend accepted.
	/// </summary>
	private void CheckForUpdatedToken() {
		string token = DeviceUtils.GetPushToken ();
		if (String.IsNullOrEmpty (token)) {
			return;
		}
		UpdatePushTokenInBackend (token);
	}

	public void RejectPushPermission() {
		this.acceptedPushNotifications = false;
		SaveToDiskWhenPossible ();
	}

	public void AskForPushToken() {
		// Setting false right away makes AlreadyAskedPlayerForPushPermission true, so the prompt
		// is not shown again while waiting for a token.
		this.acceptedPushNotifications = false;
		StartCoroutine (AskForPushTokenRoutine ());
		SaveToDiskWhenPossible ();
	}

	private IEnumerator AskForPushTokenRoutine() {
		DeviceUtils.AskForPushPermissions ();
		string tokenStr = DeviceUtils.GetPushToken ();
		WaitForSeconds wait = new WaitForSeconds(5.0f);
		// Polls every five seconds, with no limit, until the platform gives a token.
		while (String.IsNullOrEmpty (tokenStr)) {
			yield return wait;
			tokenStr = DeviceUtils.GetPushToken ();
		}

		this.acceptedPushNotifications = true;
		SaveToDiskWhenPossible ();
		UpdatePushTokenInBackend (tokenStr);
	}

	private void UpdatePushTokenInBackend(string newPushToken) {
		StartCoroutine (UpdatePushTokenInBackendRoutine (newPushToken));
	}

	private IEnumerator UpdatePushTokenInBackendRoutine(string newPushToken) {
		// pushToken changes only after the server accepts the new token, so a failed upload is
		// retried on the next loop cycle.
		if (!newPushToken.Equals (pushToken)) {
			WWWForm form = new WWWForm();
			form.AddPlayerId(this);
			form.AddPushToken(newPushToken);
			AGWWW request = new AGWWW(Singleton<GameConfig>.Instance.ServerPlayerUpdatePushToken, form);
			yield return request.Perform(this);

			if (String.IsNullOrEmpty (request.error)) {
				this.pushToken = newPushToken;
				SaveToDiskWhenPossible ();
			}
		}
	}

	/// <summary>
	/// Null means never asked; both true and false count as asked.
	/// </summary>
	bool AlreadyAskedPlayerForPushPermission() {
		return this.acceptedPushNotifications != null;
	}

	[Show]
	public void OnLevelUploaded () {
		if(!AlreadyAskedPlayerForPushPermission()){
			ShowAskForPushTokenPopupDueToUploadOrFacebookLogin ();
		}
	}

	/// <summary>
	/// Both prompts send Yes to AskForPushToken and No to RejectPushPermission; only the wording
	/// differs.
	/// </summary>
	void ShowAskForPushTokenPopupDueToUploadOrFacebookLogin () {
		Singleton<GenericPopup>.Instance.Show (
				"Do you want to receive push notifications? You will get updates on the levels you've created , the progress of your friends and other exciting news!",
				"Yes!",
				"No",
				new UnityAction(() => { this.AskForPushToken(); }),
				new UnityAction(() => { this.RejectPushPermission(); }));
	}

	void ShowAskForPushTokenPopupDueToProgress() {
		Singleton<GenericPopup>.Instance.Show (
			"Do you want to receive push notifications? You will get updates on new levels, interesting community events and much more!",
			"Yes!",
			"No",
			new UnityAction(() => { AskForPushToken(); }),
			new UnityAction(() => { RejectPushPermission(); }));
	}

	[Show]
	void ResetAlreadyAskedPlayerForPushPermission() {
		this.acceptedPushNotifications = null;
	}

	#endregion
		
	#region Getter/Setter

	public string AcknowledgedOpenUDID {
		get {
			return acknowledgedOpenUDID;
		}
	}

	public DateTime? LastSessionDate {
		get {
			return lastSessionDate;
		}
	}

	public string LastCompletedLevelName {
		get {
			return lastCompletedLevelName;
		}
	}

	#endregion

	#region async methods

	public IEnumerator WaitForDeserialization () {
		// Completes on the first frame deserialized is true, which also happens when no file
		// existed.
		while (!deserialized) {
			yield return null;
		}
	}

	#endregion

	public void UpdateLastSessionDate () {
		// Local time, matching the DateTime.Now written by SaveToDisk.
		lastSessionDate = DateTime.Now;
		SaveToDiskWhenPossible ();
	}

	public int GetNumCreatedLiveLevels(MultiplayerPortal portal) {
		return CommunityProgress.GetNumCreatedLiveLevels (portal);
	}

	public int GetNumAvailableLevelSlots (MultiplayerPortal portal) {
		return CommunityProgress.GetNumAvailableSlots (portal);
	}

	public void UpdateNumberOfAvailableLevelSlots(MultiplayerPortal portal, int numAvailableLevelSlots) {
		CommunityProgress.UpdateNumberOfAvailableSlots (portal, numAvailableLevelSlots);
	}

	public void UnlockLevelSlot(MultiplayerPortal portal) {
		CommunityProgress.UnlockLevelSlot(portal);
		SaveToDiskWhenPossible();
	}

	public void MultiplayerMarkIsUnlocked(MultiplayerPortal.PortalType portalType) {
		// Keeps the highest portal by enum order; a lower one leaves the stored value as it is,
		// though a save is still scheduled.
		if (!highesUnlockedMPPortalType.HasValue || portalType > highesUnlockedMPPortalType.Value) {
			this.highesUnlockedMPPortalType = portalType;
		} 
		SaveToDiskWhenPossible();
	}
}
