// The host's part: the level scenes as Unity's editor laid them out — the parts every level scene shares, and CampaignLevelScene.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

// Every shared object of a level scene, for the scene builders to reference
public class LevelSceneParts
{
	// "Game": GameController, LevelManager, ElementPlacer, PrefabManager, SelectionManager, GoalController, CollectableController,
	// DragNotificationCenter, LevelUploader, SoundPitchConfiguration, PopupManager; the element roots and the camera are its children
	public GameObject root;
	/// <summary>
	/// The three element roots are handed to both ElementPlacer and SelectionManager. The auxiliary
	/// root is a tagged object at scene level that survives scene loads.
	/// </summary>
	public Transform landscapeElementsRoot, layoutElementsRoot, solutionElementsRoot, auxiliarGraphicsRoot;
	public Camera camera;
	/// <summary>
	/// Fits the camera to the playable area's box, its bounding box.
	/// </summary>
	public CameraFitter cameraFitter;
	public CameraZoom cameraZoom;
	public CameraLevelScreenshot cameraLevelScreenshot;
	public GameController gameController;
	public LevelManager levelManager;
	public ElementPlacer elementPlacer;
	public PrefabManager prefabManager;
	public SelectionManager selectionManager;
	public GoalController goalController;
	public CollectableController collectableController;
	public DragNotificationCenter dragNotificationCenter;
	public LevelUploader levelUploader;
	public PopupManager popupManager;
	/// <summary>
	/// Set to capture all layers.
	/// </summary>
	public TouchCaptureScript touchCapture;
	/// <summary>
	/// The scene's instance of the control helper, not the prefab from PrefabManager.
	/// </summary>
	public ElementControlHelper elementControlHelper;
	public EventSystem eventSystem;
	public MusicPlayer musicPlayer;
	// The UI: canvas (LevelCanvas) > solution canvas (SolutionCanvas: drawer, Play, hint, remove area) and play canvas (PlayCanvas: Reset, Fast-forward)
	public Transform canvas, solutionCanvas, playCanvas;
	public AvailableElementsDrawer drawer;
	public ToggleElementDrawerButton toggleElementDrawerButton;
	public RemoveElementButton removeElementButton;
	public PlayButton playButton;
	public ResetButton resetButton;
	public FastForwardButton fastForwardButton;
	public ExitLevelButton exitLevelButton;
	public ZoomSlider zoomSlider;
	public HintShowMenuButton hintButton;
	public WantHintScreen wantHintScreen;
	// AddSolveParts: the solve scenes' attempts
	public LevelSolveAttemptTracker solveAttemptTracker;
	/// <summary>
	/// This field and the two around it stay null unless AddSolveParts ran. The reward screen below
	/// stays null unless AddCampaignRewardScreen ran.
	/// </summary>
	public PlayButtonRestriction playButtonRestriction;
	public NoMoreAttemptsPopup noMoreAttemptsPopup;
	// AddCampaignRewardScreen
	public CampaignRewardScreen rewardScreen;
}

/// <summary>
/// Builds level scenes in code: the shared parts, then the optional solve and reward parts, then a
/// scene component.
/// </summary>
public static class LevelSceneBuilder
{
	// Builds what every level scene shares. A caller then adds its scene's own parts (AddSolveParts for the scenes where a level
	// is solved, AddCampaignRewardScreen) and LAST its scene component (CampaignLevelScene, CommunityLevelCreateScene, ...), so that
	// the shared components subscribe to LevelManager.DidInstantiateLevel in their Start before the scene component loads the level.
	public static LevelSceneParts BuildLevelScene()
	{
		var p = new LevelSceneParts();
		// A root-level EventSystem, which the UI's buttons and EventTriggers depend on.
		p.eventSystem = Add<EventSystem>("EventSystem", null);

		// A single "Game" object holds every manager. The later GetComponent calls read from this
		// object.
		p.root = Node("Game", null, typeof(GameController), typeof(LevelManager), typeof(PrefabManager), typeof(SelectionManager),
			typeof(GoalController), typeof(CollectableController), typeof(DragNotificationCenter), typeof(LevelUploader),
			typeof(SoundPitchConfiguration), typeof(PopupManager), typeof(AudioSource));
		GameObject root = p.root;
		p.gameController = root.GetComponent<GameController>();
		p.levelManager = root.GetComponent<LevelManager>();
		p.elementPlacer = root.GetComponent<ElementPlacer>(); // added with LevelManager, which requires it
		p.prefabManager = root.GetComponent<PrefabManager>();
		p.selectionManager = root.GetComponent<SelectionManager>();
		p.goalController = root.GetComponent<GoalController>();
		p.collectableController = root.GetComponent<CollectableController>();
		p.dragNotificationCenter = root.GetComponent<DragNotificationCenter>();
		p.levelUploader = root.GetComponent<LevelUploader>();
		p.popupManager = root.GetComponent<PopupManager>();
		// Must run before the control helper is instantiated below, which reads
		// ElementControlHelperPrefab. It must also run before the drawer gets this PrefabManager.
		ElementPrefabs.Fill(p.prefabManager);

		p.landscapeElementsRoot = Node("Landscape elements", root.transform).transform;
		p.layoutElementsRoot = Node("Layout elements", root.transform).transform;
		p.solutionElementsRoot = Node("Solution elements", root.transform).transform;
		// the auxiliary graphics root is made once and outlives scene loads, as BombScript's cache of it assumes
		GameObject auxiliar = GameObject.FindGameObjectWithTag("AuxiliarGraphicsAreaTag");
		// Only the first level scene creates the auxiliary root. Later scenes find it by its tag
		// and reuse it.
		if (auxiliar == null) {
			auxiliar = Node("Auxiliar graphics root", null);
			auxiliar.tag = "AuxiliarGraphicsAreaTag";
			// DontDestroyOnLoad takes a root object, which is why the node has no parent.
			UnityEngine.Object.DontDestroyOnLoad(auxiliar);
		}
		p.auxiliarGraphicsRoot = auxiliar.transform;

		p.gameController.soundPitchControl = root.GetComponent<SoundPitchConfiguration>();
		p.gameController.levelUploader = p.levelUploader;
		p.levelManager.elementPlacer = p.elementPlacer;
		p.levelUploader.levelManager = p.levelManager;
		p.goalController.levelManager = p.levelManager;
		p.goalController.gameController = p.gameController;
		ElementPlacer placer = p.elementPlacer;
		placer.layoutElementsRoot = p.layoutElementsRoot;
		placer.solutionElementsRoot = p.solutionElementsRoot;
		placer.landscapeElementsRoot = p.landscapeElementsRoot;
		placer.prefabManager = p.prefabManager;
		placer.levelManager = p.levelManager;
		// The placer plays its clip through the AudioSource added with the root's components.
		placer.sfxPlayer = root.GetComponent<AudioSource>();
		placer.elementPlacedClip = Clip("Element placed");
		SelectionManager selection = p.selectionManager;
		selection.gameController = p.gameController;
		selection.elementPlacer = placer;
		selection.landscapeElementRoot = p.landscapeElementsRoot;
		selection.layoutElementRoot = p.layoutElementsRoot;
		selection.solutionElementRoot = p.solutionElementsRoot;

		// The camera (a child of the element placer, which CameraFitter measures the level with) and the playable area it is kept in
		GameObject cameraObject = Node("Main Camera", root.transform, typeof(Camera), typeof(CameraFitter), typeof(CameraLevelScreenshot));
		// The MainCamera tag is what lets Camera.main find this camera.
		cameraObject.tag = "MainCamera";
		// At z -10 the camera sees the elements at z 0 and the playable area at z 5.
		cameraObject.transform.position = new Vector3(0f, 0f, -10f);
		p.camera = cameraObject.GetComponent<Camera>();
		p.cameraFitter = cameraObject.GetComponent<CameraFitter>();
		p.cameraLevelScreenshot = cameraObject.GetComponent<CameraLevelScreenshot>();
		// Behind the elements, on a layer touching none: it catches the touches no element takes, for the pinch zoom
		GameObject playableArea = Node("Playable area", root.transform, typeof(BoxCollider2D), typeof(CameraZoom));
		// On the background layer, which GameStart sets to collide with nothing, so the area takes
		// touches without touching any element.
		playableArea.layer = GameStart.BackgroundLayer;
		playableArea.transform.position = new Vector3(0f, 0f, 5f);
		// The area is 80 by 40 units around the origin, and the fitter uses it as its bounding
		// box.
		playableArea.GetComponent<BoxCollider2D>().size = new Vector2(80f, 40f);
		p.cameraFitter.boundingBox = playableArea.GetComponent<BoxCollider2D>();
		p.cameraZoom = playableArea.GetComponent<CameraZoom>();
		p.cameraZoom.cameraFitter = p.cameraFitter;

		// The background layers (hidden in screenshots), with a parallax layer
		GameObject background = Node("Background", root.transform);
		background.tag = "LevelBackgroundLayers";
		Parallax parallax = Node("Parallax layer", background.transform, typeof(SpriteRenderer), typeof(Parallax)).GetComponent<Parallax>();
		// 8000 by 4000 pixels at 100 pixels per unit gives an 80 by 40 unit sprite, the same size
		// as the playable area. Its pivot is at (0, 0), so the sprite extends up and right from
		// its position instead of being centred.
		parallax.GetComponent<SpriteRenderer>().sprite = Sprite.Create(null, new Rect(0f, 0f, 8000f, 4000f), new Vector2(0f, 0f), 100f);
		parallax.horizontalPanFactor = 0.5f;
		parallax.verticalPanFactor = 0.5f;

		p.touchCapture = Add<TouchCaptureScript>("Touch capture", root.transform);
		// Captures touches on all layers.
		p.touchCapture.layersToCapture = Physics2D.AllLayers;

		// A root object, not a child of "Game".
		p.musicPlayer = Node("Music", null, typeof(AudioSource), typeof(MusicPlayer)).GetComponent<MusicPlayer>();
		p.musicPlayer.allMusicToPlay = new[] { Clip("Level music 1", 60f), Clip("Level music 2", 60f) };

		// BuildUI needs cameraZoom and the root's managers, which are set above. It also sets
		// removeElementButton, which the control helper's wiring below reads.
		BuildUI(p);

		// The element controls: the scene's copy of the tool prefab, out of sight until an element is selected
		GameObject helperObject = UnityEngine.Object.Instantiate(p.prefabManager.ElementControlHelperPrefab);
		helperObject.name = "ElementControlHelper";
		// Passing false keeps the prefab's local layout under the new parent.
		helperObject.transform.SetParent(root.transform, false);
		// x -1000 puts it far outside the 80 by 40 playable area. z -2 puts it in front of the
		// elements at z 0.
		helperObject.transform.position = new Vector3(-1000f, 0f, -2f);
		p.elementControlHelper = helperObject.GetComponent<ElementControlHelper>();
		p.elementControlHelper.elementPlacer = placer;
		p.elementControlHelper.gameController = p.gameController;
		p.elementControlHelper.removeElementButton = p.removeElementButton;
		return p;
	}

	static void BuildUI(LevelSceneParts p)
	{
		// The top canvas. The solution and play canvases below are its children.
		p.canvas = UI("Level Canvas", p.root.transform, typeof(Canvas), typeof(GraphicRaycaster), typeof(LevelCanvas)).transform;
		p.solutionCanvas = UI("Solution Canvas", p.canvas, typeof(Animator), typeof(SolutionCanvas)).transform;
		p.playCanvas = UI("Play Canvas", p.canvas, typeof(CanvasGroup), typeof(PlayCanvas)).transform;
		// PlayCanvas is given the CanvasGroup on its own object.
		p.playCanvas.GetComponent<PlayCanvas>().group = p.playCanvas.GetComponent<CanvasGroup>();

		// The drawer of the level's solution elements, inside the container it hides when empty, and its toggle
		GameObject container = UI("Drawer container", p.solutionCanvas);
		// The drawer and its container are linked both ways: the drawer gets the container here,
		// and the placer gets the drawer below.
		p.drawer = UI("Available elements drawer", container.transform, typeof(Animator), typeof(CanvasGroup), typeof(AvailableElementsDrawer)).GetComponent<AvailableElementsDrawer>();
		p.drawer.animator = p.drawer.GetComponent<Animator>();
		p.drawer.canvasGroup = p.drawer.GetComponent<CanvasGroup>();
		p.drawer.gameController = p.gameController;
		p.drawer.dragNotificationCenter = p.dragNotificationCenter;
		p.drawer.prefabManager = p.prefabManager;
		p.drawer.elementPlacer = p.elementPlacer;
		p.drawer.cameraZoom = p.cameraZoom;
		p.drawer.elementContainerRoot = container;
		p.elementPlacer.availableElementsDrawer = p.drawer;
		GameObject toggleObject = UI("Toggle element drawer", p.solutionCanvas, typeof(Image), typeof(Toggle), typeof(ButtonAnimator), typeof(ToggleElementDrawerButton));
		p.toggleElementDrawerButton = toggleObject.GetComponent<ToggleElementDrawerButton>();
		// The Toggle's bool value is passed straight to the drawer's Toggle.
		toggleObject.GetComponent<Toggle>().onValueChanged.AddListener(p.drawer.Toggle);
		p.toggleElementDrawerButton.gameController = p.gameController;
		p.toggleElementDrawerButton.availableElementsDrawer = p.drawer;
		p.toggleElementDrawerButton.dragNotificationCenter = p.dragNotificationCenter;
		p.toggleElementDrawerButton.cameraZoom = p.cameraZoom;
		// A badge showing the available count, with its text as a child.
		p.toggleElementDrawerButton.numberAvailableElementsRootGO = UI("Available count", toggleObject.transform, typeof(Image));
		p.toggleElementDrawerButton.numberAvailableElementsText = Text("Text", p.toggleElementDrawerButton.numberAvailableElementsRootGO.transform);

		// The remove area at the top of the screen
		GameObject removeObject = UI("Remove element button", p.solutionCanvas, typeof(Image), typeof(Animator), typeof(RemoveElementButton));
		p.removeElementButton = removeObject.GetComponent<RemoveElementButton>();
		p.removeElementButton.image = removeObject.GetComponent<Image>();
		p.removeElementButton.animator = removeObject.GetComponent<Animator>();
		p.removeElementButton.rectTransform = removeObject.GetComponent<RectTransform>();
		p.removeElementButton.deleteAreaImage = UI<Image>("Delete area", removeObject.transform);
		// Reuses an AudioSource already on the object, and adds one only if none is found.
		p.removeElementButton.sfxPlayer = SfxPlayer(removeObject);
		p.removeElementButton.elementDestroyedSFX = Clip("Element destroyed");

		// Play, with the remaining attempts
		Button play = Button("Play button", p.solutionCanvas);
		p.playButton = play.gameObject.AddComponent<PlayButton>();
		p.playButton.gameController = p.gameController;
		p.playButton.cameraFitter = p.cameraFitter;
		p.playButton.dragNotificationCenter = p.dragNotificationCenter;
		p.playButton.cameraZoom = p.cameraZoom;
		p.playButton.sfxPlayer = SfxPlayer(play.gameObject);
		p.playButton.buttonPressedClip = Clip("Play pressed");
		p.playButton.levelInvalidSound = Clip("Level invalid");
		p.playButton.normalColor = Color.white;
		// The play button's disabled colour is mid grey.
		p.playButton.disabledColor = new Color(0.5f, 0.5f, 0.5f);
		// The remaining attempts text is a child of the play button. AddSolveParts later gives the
		// same Text to PlayButtonRestriction.
		p.playButton.remainingAttemptsBackgroundImage = UI<Image>("Remaining attempts", play.transform);
		p.playButton.remainingAttemptsText = Text("Text", p.playButton.remainingAttemptsBackgroundImage.transform);

		// Reset and Fast-forward in play (fast-forward is held down: its EventTrigger calls FastForwardWhilePointerDown / FastForwardPointerUp)
		p.resetButton = Button("Reset button", p.playCanvas).gameObject.AddComponent<ResetButton>();
		p.resetButton.gameController = p.gameController;
		p.resetButton.sfxPlayer = SfxPlayer(p.resetButton.gameObject);
		p.resetButton.buttonPressedClip = Clip("Reset pressed");
		p.fastForwardButton = Button("Fast forward button", p.playCanvas).gameObject.AddComponent<FastForwardButton>();
		p.fastForwardButton.sfxPlayer = SfxPlayer(p.fastForwardButton.gameObject);
		p.fastForwardButton.buttonPressedClip = Clip("Fast forward pressed", 0.5f);
		p.fastForwardButton.buttonLoopClip = Clip("Fast forward loop", 1f);
		p.fastForwardButton.buttonReleasedClip = Clip("Fast forward released", 0.5f);
		FastForwardButton fastForward = p.fastForwardButton;
		// One entry for pointer down and one for pointer up. The lambdas ignore the event data and
		// call the button's methods.
		EventTrigger.Entry down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown }, up = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
		down.callback.AddListener(data => fastForward.FastForwardWhilePointerDown());
		up.callback.AddListener(data => fastForward.FastForwardPointerUp());
		// Both entries go on a single EventTrigger added to the button's object.
		fastForward.gameObject.AddComponent<EventTrigger>().triggers.AddRange(new[] { down, up });

		p.exitLevelButton = Button("Exit level button", p.canvas).gameObject.AddComponent<ExitLevelButton>();
		p.exitLevelButton.gameController = p.gameController;

		// The zoom slider drives the same CameraZoom as the pinch on the playable area.
		p.zoomSlider = UI("Zoom slider", p.canvas, typeof(Animator), typeof(Slider), typeof(ZoomSlider)).GetComponent<ZoomSlider>();
		p.zoomSlider.cameraZoom = p.cameraZoom;
		p.zoomSlider.gameController = p.gameController;

		// Hints: the menu button and the screen offering a free hint, one for coins or one for a video
		Button hint = Button("Hint button", p.solutionCanvas);
		hint.gameObject.AddComponent<Animator>();
		p.hintButton = hint.gameObject.AddComponent<HintShowMenuButton>();
		// The hint button drives the solution canvas's Animator, the one added when that canvas
		// was made.
		p.hintButton.showHideHintAnimator = p.solutionCanvas.GetComponent<Animator>();
		p.hintButton.elementPlacer = p.elementPlacer;
		p.hintButton.gameController = p.gameController;
		Popup hintPopup = PopupObject("Want hint screen", p.canvas);
		p.wantHintScreen = hintPopup.gameObject.AddComponent<WantHintScreen>();
		p.hintButton.wantHintScreen = p.wantHintScreen;
		// Each offer button hides the popup through its click listener. The offer's own behaviour
		// comes from the component added to it.
		p.wantHintScreen.wantHintForFreeButton = Button("Hint for free", hintPopup.transform, hintPopup.Hide).gameObject.AddComponent<WantHintForFreeButton>();
		p.wantHintScreen.wantHintWithGemsButton = Button("Hint for coins", hintPopup.transform, hintPopup.Hide).gameObject.AddComponent<WantHintWithGemsButton>();
		p.wantHintScreen.wantHintWithGemsButton.gemsAmount = Text("Coins", p.wantHintScreen.wantHintWithGemsButton.transform);
		p.wantHintScreen.wantHintWithVideoAdButton = Button("Hint for a video", hintPopup.transform, hintPopup.Hide).gameObject.AddComponent<WantHintWithVideoAdButton>();
		// Close goes through the popup's no handler instead of Hide.
		Button("Close", hintPopup.transform, hintPopup.OnNoButtonClicked);
	}

	// The solve scenes' attempts: the tracker of the solve attempt (a scene root: it keeps itself alive to post the result),
	// the Play button's restriction and the popup restoring attempts for coins or a video
	public static void AddSolveParts(LevelSceneParts p)
	{
		// Built first, because the play button restriction below refers to this popup.
		Popup popup = PopupObject("No more attempts popup", p.canvas);
		p.noMoreAttemptsPopup = popup.gameObject.AddComponent<NoMoreAttemptsPopup>();
		// Both restore buttons go through the popup's yes handler. The locked button component on
		// each one sets whether the cost is coins or a video.
		p.noMoreAttemptsPopup.confirmLockedButton = Button("Restore for coins", popup.transform, popup.OnYesButtonClicked).gameObject.AddComponent<GemLockedButton>();
		p.noMoreAttemptsPopup.confirmLockedButton.expenseOrigin = PlayerExpense.Origin.NoMorePlayTries;
		p.noMoreAttemptsPopup.confirmLockedButton.numberOfRequiredGemsText = Text("Coins", p.noMoreAttemptsPopup.confirmLockedButton.transform);
		p.noMoreAttemptsPopup.videoAdLockedButton = Button("Restore for a video", popup.transform, popup.OnYesButtonClicked).gameObject.AddComponent<VideoAdLockedButton>();
		Button("Close", popup.transform, popup.OnNoButtonClicked);

		p.playButtonRestriction = UI<PlayButtonRestriction>("Play button restriction", p.solutionCanvas);
		// The Button component on the play button's object, the one the Button helper created in
		// BuildUI.
		p.playButtonRestriction.GoToPlayStateButton = p.playButton.GetComponent<Button>();
		p.playButtonRestriction.NoMoreAttemptsPopup = p.noMoreAttemptsPopup;
		p.playButtonRestriction.RemainingAttemptsText = p.playButton.remainingAttemptsText;
		p.playButtonRestriction.levelManager = p.levelManager;

		// A root object, not a child of "Game".
		p.solveAttemptTracker = Add<LevelSolveAttemptTracker>("Level solve attempt tracker", null);
		p.solveAttemptTracker.gameController = p.gameController;
		p.solveAttemptTracker.levelManager = p.levelManager;
		p.solveAttemptTracker.elementPlacer = p.elementPlacer;
		p.solveAttemptTracker.collectableController = p.collectableController;
		// Wired last, because it needs the restriction made above.
		p.solveAttemptTracker.playButtonRestriction = p.playButtonRestriction;
	}

	// The campaign's reward screen: the coins won, the score the backend gives and the friends' top scores
	public static void AddCampaignRewardScreen(LevelSceneParts p)
	{
		// PopupObject gives the popup its Animator, which becomes the reward screen's bootstrap
		// animator below.
		Popup popup = PopupObject("Reward screen", p.canvas);
		p.rewardScreen = popup.gameObject.AddComponent<CampaignRewardScreen>();
		CampaignRewardScreen reward = p.rewardScreen;
		reward.resultText = Text("Result", popup.transform);
		// Reads the tracker set by AddSolveParts, so that method must run first or this stays
		// null. BuildCampaignLevelScene keeps that order.
		reward.solveAttemptTracker = p.solveAttemptTracker;
		reward.friendsTopScoresPanel = UI<FriendsTopScoresPanel>("Friends top scores", popup.transform);
		reward.friendsTopScoresPanel.scoresText = Text("Scores", reward.friendsTopScoresPanel.transform);
		reward.bootstrapAnimator = popup.GetComponent<Animator>();
		reward.collectableController = p.collectableController;
		reward.levelManager = p.levelManager;
		CoinRewardAnimatorControllerCoordinator coins = UI<CoinRewardAnimatorControllerCoordinator>("Coins", popup.transform);
		reward.coinRewardAnimatorControllerCoordinator = coins;
		// Three coin animators, each a child of the coordinator.
		coins.firstCoinAnimatorController = UI<CoinRewardAnimatorController>("Coin 1", coins.transform);
		coins.secondCoinAnimatorController = UI<CoinRewardAnimatorController>("Coin 2", coins.transform);
		coins.thirdCoinAnimatorController = UI<CoinRewardAnimatorController>("Coin 3", coins.transform);
		// Each mark is a separate blank sprite, told apart only by its name.
		coins.uncompletedMarkSprite = MarkSprite("Uncompleted mark");
		coins.zeroCoinsMarkSprite = MarkSprite("Zero coins mark");
		coins.oneCoinMarkSprite = MarkSprite("One coin mark");
		coins.twoCoinsMarkSprite = MarkSprite("Two coins mark");
		coins.threeCoinsMarkSprite = MarkSprite("Three coins mark");
		coins.coinsMarkImage = UI<Image>("Mark", coins.transform);
		coins.totalCoinsText = Text("Total coins", coins.transform);
		coins.levelManager = p.levelManager;
		coins.markGlowAnimator = UI("Mark glow", coins.transform, typeof(Image), typeof(Animator), typeof(MarkGlowAnimator)).GetComponent<MarkGlowAnimator>();
		// Replay calls the reward screen's own method. Map opens PopupManager's exit popup.
		Button("Replay", popup.transform, reward.RepeatCurrentLevel);
		Button("Map", popup.transform, p.popupManager.ShowExitToWorldMapPopup);
	}

	public static void BuildCampaignLevelScene(bool autoPlay)
	{
		// Shared parts first, then the solve parts, then the reward screen that reads the tracker.
		LevelSceneParts p = BuildLevelScene();
		AddSolveParts(p);
		AddCampaignRewardScreen(p);
		CloneLevelButton clone = Button("Clone level", p.solutionCanvas).gameObject.AddComponent<CloneLevelButton>();
		clone.button = clone.GetComponent<Button>();
		clone.levelManager = p.levelManager;
		// The scene component is added after every other part.
		CampaignLevelScene scene = Add<CampaignLevelScene>("Campaign level scene", null);
		scene.gameController = p.gameController;
		scene.elementPlacer = p.elementPlacer;
		scene.toggleElementDrawerButton = p.toggleElementDrawerButton;
		// The default level is level1, used when no level was handed on.
		scene.defaultLevelAsset = CampaignLevelAsset("level1");
		scene.autoPlay = autoPlay;
	}

	// A campaign level file: the level scenes' default level when no level was handed on
	public static TextAsset CampaignLevelAsset(string name)
	{
		// For example, "level1" resolves to dataPath/binary-resources/levels/level1.bytes.
		return Asset(Path.Combine(Application.dataPath, "binary-resources", "levels", name + ".bytes"));
	}

	static Popup PopupObject(string name, Transform parent)
	{
		// Every popup built here gets its Animator, its clips and its sound player the same way.
		Popup popup = UI(name, parent, typeof(Animator), typeof(Popup)).GetComponent<Popup>();
		PopupClips(popup.gameObject);
		popup.sfxPlayer = SfxPlayer(popup.gameObject);
		return popup;
	}

	static AudioSource SfxPlayer(GameObject gameObject)
	{
		return gameObject.GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
	}

	static Sprite MarkSprite(string name)
	{
		// 64 by 64 pixels at Sprite.Create's default of 100 pixels per unit gives a sprite 0.64
		// units wide, with a centred pivot.
		Sprite sprite = Sprite.Create(null, new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}
}
