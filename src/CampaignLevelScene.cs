/*
 * Loads a level into the scene at start. On the first frame it puts the game into solution state
 * and can optionally place all hints and play fast-forwarded.
 */
using UnityEngine;
using UnityEngine.UI;

public class CampaignLevelScene : MonoBehaviour {
	[Header("Debug")]
	public TextAsset defaultLevelAsset;

	public GameController gameController;

	public bool autoPlay = false;
	public ElementPlacer elementPlacer;

	public ToggleElementDrawerButton toggleElementDrawerButton;    

	// Use this for initialization
	void Start () {
		var levelManager = FindObjectOfType<LevelManager>();

		Level level = null;

		//Debug scene
		SceneTransition lastSceneTransition = ApplicationManager.Instance.LastSceneTransition;

		level = lastSceneTransition.Level;
		// Without a level from the last scene transition, the debug asset is loaded and named
		// after itself; a level that came through a transition turns autoplay off.
		if (level == null) {
			level = Level.FromAsset(defaultLevelAsset);
            level.campaignIdentifier = defaultLevelAsset.name;
        }
		else {
			autoPlay = false;
		}

		levelManager.InstantiateLevel(level, false);
	}

	void Update() {
		gameController.EnsureIsInState(GameController.GameState.Solution);
		toggleElementDrawerButton.Activate();

		if (autoPlay) {
			elementPlacer.PlaceAllHints();
			gameController.StartPlay();
			gameController.PlayModeSetFastForward(true);
		}
		// Disabling itself makes this setup run only on the first Update, after every Start has
		// run.
		this.enabled = false;

	}
}
