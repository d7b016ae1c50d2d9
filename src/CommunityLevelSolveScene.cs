/*
 * Sets up the community level solve scene. It loads the level handed over by the last scene
 * transition, sets the gem cost, and wires the next-level button. It also opens the element drawer
 * the first time the game enters the solution state.
 */
using UnityEngine;
using UnityEngine.UI;

using Vexe.Runtime.Extensions;
using Vexe.Runtime.Types;

public class CommunityLevelSolveScene : BaseBehaviour
{
	public GemLockedButton PlayCurrentlevelButton;
	public LevelSolveAttemptTracker solveAttemptTracker;
	public ToggleElementDrawerButton toggleElementDrawerButton;
	public Button GoToNextLevelButton;
	public LevelManager levelManager;

	[Header("Debug")]
	public GameController gameController;
	public string levelBackendId = "55f81673d9f80c46708eff55";
	public TextAsset defaultLevelAsset;
	public ElementPlacer elementPlacer;
	public bool DEBUGautoPlay = false;

	private bool forcedExpandAlready = false;

	private void Start()
	{
		Level level = null;

		SceneTransition lastSceneTransition = ApplicationManager.Instance.LastSceneTransition;
		level = lastSceneTransition.Level;
		// No level means the scene was opened directly, so a bundled default asset with a fixed
		// backend id is used, and debug auto-play stays as set.
		if ( level == null ) {
			level = Level.FromAsset( defaultLevelAsset );
			level.backendIdentifier = levelBackendId;
		}
		else {
			DEBUGautoPlay = false;
		}
		levelManager.InstantiateLevel ( level, false );

		PlayCurrentlevelButton.NumberOfRequiredGems = (int)GameConfig.Instance.gemsRequiredToPlayCommunityLevel;
		// The button is shown only when the level came from random play, where PlayNextLevel can
		// fetch another level.
		GoToNextLevelButton.gameObject.SetActive(CommunityLevelIterator.Instance.NextLevelExists);
		GoToNextLevelButton.onClick.AddListener(CommunityLevelIterator.Instance.PlayNextLevel);
		gameController.OnSolutionStateEntered += OnSolutionStateEntered;
	}

	private void OnSolutionStateEntered()
	{
		if (!forcedExpandAlready)
		{
			toggleElementDrawerButton.Activate();
			forcedExpandAlready = true;
		}
	}

	private void Update()
	{
		if (DEBUGautoPlay)
		{
			gameController.EnsureIsInState( GameController.GameState.Solution );
			elementPlacer.PlaceAllHints();
			gameController.StartPlay();
			gameController.PlayModeSetFastForward(true);
		}

		// Update does its work once, on the first frame, and then switches itself off.
		enabled = false;
	}
}
