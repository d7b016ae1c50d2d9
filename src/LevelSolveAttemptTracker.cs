/*
 * Tracks one player's attempt at a level by following the game controller's state changes, then
 * reports the result for analytics, rewards and the server. Entering the Solution state starts the
 * solve timer; each Play entry counts a try and restarts the play-mode timer, and Update advances
 * both. Entering the Reward state records a solved attempt. Leaving the scene unsolved after the
 * timer started records a failed attempt instead. The server post can outlive the scene: the
 * object survives loading and is destroyed once both the response and the next scene load have
 * arrived, and WaitForPlayerStatistics lets callers wait for the parsed response.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;

[RequireComponent(typeof(LevelSolveAttemptWWWPost))]
public class LevelSolveAttemptTracker : MonoBehaviour {


	public GameController gameController;
	public LevelManager levelManager;
	public ElementPlacer elementPlacer;
	public CollectableController collectableController;
	public PlayButtonRestriction playButtonRestriction;

	/// <summary>
	/// Defaults to an empty delegate, so HandleOnRewardStateEntered can invoke it without a null
	/// check.
	/// </summary>
	public UnityAction OnPlayerRewarded = ()=>{};

	public int NumTries {
		get;
		private set;
	}
	
	public int SecondsTook {
		get;
		private set;
	}
	
	public int NumElementsUsed {
		get;
		private set;
	}

	/// <summary>
	/// Stays null until the Solution state is first entered; nothing is timed or reported before
	/// that.
	/// </summary>
	float?                 solveTime           = null;
	LevelPlayerStatistics  playerStatistics;
	string                 playerStatisticsFetchError;
	bool                   isInPlayMode;
	float                  timeInPlayMode;
	int                    numHintsUsed = 0;
	bool                   solvedLevel;
	/// <summary>
	/// Set when the application quits, so OnDisable does not remove the handler a second time after
	/// OnApplicationQuit already removed it.
	/// </summary>
	bool					quit;
	/// <summary>
	/// A two-step flag: whichever of "server reply handled" and "new scene loaded" happens second
	/// destroys this object.
	/// </summary>
	bool shouldDestroy;
	
	void Start () {
		gameController.AddOnEnterStateAction(GameController.GameState.Reward,   HandleOnRewardStateEntered);
		gameController.AddOnEnterStateAction(GameController.GameState.Solution, HandleOnSolutionStateEntered);
		gameController.AddOnEnterStateAction(GameController.GameState.Play,     HandleOnPlayStateEntered);
		gameController.AddOnExitStateAction (GameController.GameState.Play,     HandleOnPlayStateExited);
		elementPlacer.OnHintsPlaced += () => {
			numHintsUsed++;
		};
	}

	void OnEnable() {
		Singleton<ApplicationManager>.Instance.WillExitScene += WillExitScene;
	}

	void OnDisable() {
		if(!quit){
			Singleton<ApplicationManager>.Instance.WillExitScene -= WillExitScene;
		}
	}

	void OnApplicationQuit() {
		Singleton<ApplicationManager>.Instance.WillExitScene -= WillExitScene;
		quit = true;
	}
	
	/// <summary>
	/// Only the first entry starts the timer and zeroes the try count, so re-entering Solution
	/// never restarts timing.
	/// </summary>
	void HandleOnSolutionStateEntered() {
		if (solveTime == null) {
			solveTime = 0;
			NumTries = 0;
		}
	}


	/// <summary>
	/// Every entry into Play counts as one try; the play timer is reset here, so only the latest
	/// play run's duration is reported.
	/// </summary>
	void HandleOnPlayStateEntered() {
		NumTries++;
		isInPlayMode = true;
		timeInPlayMode = 0.0f;
	}


	void HandleOnPlayStateExited() {
		isInPlayMode = false;
	}

	/// <summary>
	/// Unscaled time keeps both timers running even when Time.timeScale is changed, for example set
	/// to 0.
	/// </summary>
	void Update() {
		if (isInPlayMode) {
			timeInPlayMode += Time.unscaledDeltaTime;
		}
		if (solveTime != null) {
			solveTime += Time.unscaledDeltaTime;
		}
	}
	
	/// <summary>
	/// Builds the attempt before rewarding, so the reported values are fixed at the moment of
	/// solving.
	/// </summary>
	void HandleOnRewardStateEntered() {
		solvedLevel = true;
		Level level = levelManager.CurrentLevel;
		LevelSolveAttempt solveAttempt = BuildLevelSolveAttempt(true);
		if(IsPlayingCampaignLevel()) {
			Singleton<Player>.Instance.FinishedCampaignLevel(level, collectableController.GetNumberOfCollectablesPicked());
			TrackLevelAttemptResult(solveAttempt);
		}else if(IsPlayingCommunityLevel()){
			Singleton<Player>.Instance.Reward(PlayerReward.WithGems((uint)collectableController.GetNumberOfCollectablesPicked(),
				PlayerReward.Origin.FinishedCommunityLevel));
		}
		OnPlayerRewarded();
		StartCoroutine(SendAttemptResultToServer(solveAttempt));
	}

	bool IsPlayingCampaignLevel() {
		return Singleton<ApplicationManager>.Instance.LoadedScene() == ApplicationManager.Scene.SolveCampaignLevel;
	}
	bool IsPlayingCommunityLevel(){
		return Singleton<ApplicationManager>.Instance.LoadedScene() == ApplicationManager.Scene.SolveCommunityLevel;
	}

	void TrackLevelAttemptResult(LevelSolveAttempt solveAttempt) {
		if (solveAttempt.solved) {
			Singleton<AnalyticsTracker>.Instance.OnCampaignLevelFinished(solveAttempt);
		} else {
			Singleton<AnalyticsTracker>.Instance.OnCampaignLevelGiveUp(solveAttempt);
		}
	}

	/// <summary>
	/// Marks a failed attempt only when the timer has started and the level was not solved;
	/// campaign levels go to analytics, while community levels go to the server.
	/// </summary>
	void WillExitScene() {
		if (!solvedLevel && solveTime != null) {
			Singleton<AGLog>.Instance.Log ("Played failed to solve the level");
			LevelSolveAttempt solveAttempt = BuildLevelSolveAttempt(false);
			if(IsPlayingCampaignLevel()) {
				Singleton<Player>.Instance.QuitCampaignLevel(levelManager.CurrentLevel, playButtonRestriction.NumRemainingAttempts);
				TrackLevelAttemptResult(solveAttempt);
			}else if(IsPlayingCommunityLevel()){
				StartCoroutine(SendAttemptResultToServer(solveAttempt));

			}
		}
	}

	/// <summary>
	/// solveTime.Value throws when the timer never started; the call in WillExitScene is guarded,
	/// but the reward path relies on Solution having been entered first. Fractions are truncated,
	/// so 12.9 seconds becomes 12.
	/// </summary>
	LevelSolveAttempt BuildLevelSolveAttempt(bool solved) {
		SecondsTook = (int)(solveTime.Value);
		NumElementsUsed = elementPlacer.GetNumberOfElementsUsedInSolution();
		LevelSolveAttempt solveAttempt = new LevelSolveAttempt(
			Singleton<Player>.Instance, levelManager.CurrentLevel, SecondsTook, NumTries, solved, NumElementsUsed, (int)timeInPlayMode, 
			numHintsUsed, elementPlacer.GetMaximumNumberSolutionElements());
		return solveAttempt;
	}

	/// <summary>
	/// Keeps the object alive across the scene change so the coroutine can finish; resetting
	/// shouldDestroy means a pending level load alone no longer destroys it.
	/// </summary>
	IEnumerator SendAttemptResultToServer(LevelSolveAttempt solveAttempt) {
		shouldDestroy = false;
		DontDestroyOnLoad (gameObject);
		
		// Send server message
		var form = new WWWForm();
		form.AddLevelSolveAttempt(solveAttempt);
		
		AGWWW request = new AGWWW(Singleton<GameConfig>.Instance.ServerAddLevelSolveResultURL, form);
		Coroutine<JSONObject> serverResponse = request.PerformAndParseJSON(this);
		yield return serverResponse.coroutine;
		JSONObject JSONResponse = null;
		// Any failure while reading or parsing the response stores an error text, which ends the
		// wait in WaitForPlayerStatisticsRoutine with null statistics.
		try {
			JSONResponse = serverResponse.Value;
			playerStatistics = LevelPlayerStatistics.FromJSON(JSONResponse);
		}catch(Exception) {
			AGLog.sLogError(AGLog.Topic.WWW, "Failed to parse json from server");
			playerStatisticsFetchError = request.error ?? "Failed to parse json from server";
			playerStatistics = null;
		}

		if (shouldDestroy) {
			Destroy (gameObject);
		}else{
			shouldDestroy = true;
		}
	}	


	/// <summary>
	/// The other half of the shouldDestroy handshake with SendAttemptResultToServer.
	/// </summary>
	void OnLevelWasLoaded (int level) {
		if (shouldDestroy) {
			Destroy (gameObject);
		}else{
			shouldDestroy = true;
		}
	}

	public Coroutine<LevelPlayerStatistics> WaitForPlayerStatistics() {
		return this.StartCoroutine<LevelPlayerStatistics>(WaitForPlayerStatisticsRoutine());
	}

	/// <summary>
	/// Polls once per frame until either a result or an error exists, then yields the statistics,
	/// which are null on error.
	/// </summary>
	IEnumerator WaitForPlayerStatisticsRoutine() {
		while (playerStatisticsFetchError == null && playerStatistics == null) {
			yield return null;
		}
		yield return playerStatistics;
	}
}
