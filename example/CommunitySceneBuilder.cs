// The host's part: the community level scenes as Unity's editor laid them out — the level editor (CommunityLevelCreateScene) and the community level player (CommunityLevelSolveScene), each the shared level scene plus its own parts.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneKit;

public static class CommunitySceneBuilder
{
	public static void BuildCreateScene()
	{
		LevelSceneParts p = LevelSceneBuilder.BuildLevelScene();
		MessageOverlay(p);
		Transform game = p.root.transform;
		HideElements hideElements = Add<HideElements>("Hide elements", game);
		hideElements.elementPlacer = p.elementPlacer;
		CollectableAutoPlacer coins = Add<CollectableAutoPlacer>("Collectable auto placer", game);
		coins.gameController = p.gameController;
		coins.elementPlacer = p.elementPlacer;
		coins.prefabManager = p.prefabManager;
		Add<LevelUploadFeedback>("Level upload feedback", game).levelUploader = p.levelUploader;
		LevelMaximumCoinsCounter coinsCounter = UI<LevelMaximumCoinsCounter>("Level coins counter", p.canvas);
		coinsCounter.text = Text("Text", coinsCounter.transform);
		coinsCounter.levelManager = p.levelManager;
		coinsCounter.coinsCounterRoot = coinsCounter.gameObject;

		// Editing: a new level (from a template or the default one), save to disk, load a saved level
		Transform create = UI("Create level UI", p.canvas).transform;
		Button fromTemplate = Button("New level from template", create), fromDefault = Button("New default level", create);
		Button save = Button("Save level", create);
		save.gameObject.AddComponent<SaveLevelButton>().levelManager = p.levelManager;
		save.gameObject.AddComponent<DisableIfLevelIsLive>().levelManager = p.levelManager;
		LevelSelectionGrid grid = UI("Load level selection", p.canvas, typeof(CanvasGroup), typeof(LevelSelectionGrid)).GetComponent<LevelSelectionGrid>();
		grid.grid = UI<RectTransform>("Grid", grid.transform);
		grid.templateItem = Button("Saved level", grid.transform).GetComponent<RectTransform>();
		UI<Image>("Preview", grid.templateItem);
		Button("Load level", create).gameObject.AddComponent<LoadLevelButton>().loadLevelSelection = grid;
		Button("Nudge left", create, p.elementControlHelper.OnNudgeToLeftButtonClicked);
		Button("Nudge right", create, p.elementControlHelper.OnNudgeToRightButtonClicked);

		// Preparing the upload (after the test play reached the altar): hide elements, the validator's message, upload or go back
		Transform prepare = UI("Prepare for upload UI", p.canvas, typeof(PrepareForUploadArea)).transform;
		Button upload = Button("Upload level", prepare);
		UploadLevelButton uploadButton = upload.gameObject.AddComponent<UploadLevelButton>();
		uploadButton.levelUploader = p.levelUploader;
		uploadButton.button = upload;
		uploadButton.gameController = p.gameController;
		uploadButton.animator = upload.gameObject.AddComponent<Animator>();
		// the validator watches the test plays, so it lives outside the upload UI that is hidden meanwhile
		LevelValidator validator = Add<LevelValidator>("Level validator", game);
		validator.messageStatusImage = UI<Image>("Validation message", prepare);
		validator.messageText = Text("Text", validator.messageStatusImage.transform, "Upload your level!");
		validator.levelUploadButton = uploadButton;
		validator.gameController = p.gameController;
		validator.elementPlacer = p.elementPlacer;
		validator.levelManager = p.levelManager;
		validator.levelUploader = p.levelUploader;
		validator.messageStatusNormalColor = Color.white;
		validator.messageStatusInvalidColor = Color.red;
		Button back = Button("Return to editing", prepare, p.gameController.ReturnToCreateState);

		CommunityLevelCreateScene scene = Add<CommunityLevelCreateScene>("Community level create scene", null);
		string[] files = Directory.GetFiles(Path.Combine(Application.dataPath, "binary-resources", "templates"), "*.bytes");
		Array.Sort(files, StringComparer.Ordinal);
		scene.templateLevelAssets = Array.ConvertAll(files, Asset);
		scene.defaultLevelAsset = scene.templateLevelAssets[0];
		scene.elementPlacer = p.elementPlacer;
		scene.selectionManager = p.selectionManager;
		scene.elementsDrawer = p.drawer;
		scene.gameController = p.gameController;
		scene.hideElements = hideElements;
		scene.returnFromPrepareForUploadButton = back;
		scene.hintButton = p.hintButton;
		scene.coinsCounter = coinsCounter;
		scene.levelManager = p.levelManager;
		scene.playButtonAnimator = p.playButton.GetComponent<ButtonAnimator>();
		scene.toggleElementDrawerButtonAnimator = p.toggleElementDrawerButton.GetComponent<ButtonAnimator>();
		scene.prepareForUploadUIElementRoot = prepare.GetComponent<RectTransform>();
		scene.createLevelUIElementsRoot = create.GetComponent<RectTransform>();
		fromTemplate.onClick.AddListener(scene.GoToRandomTemplate);
		fromDefault.onClick.AddListener(scene.GoToDefaultLevel);
	}

	public static void BuildSolveScene(bool autoPlay)
	{
		LevelSceneParts p = LevelSceneBuilder.BuildLevelScene();
		MessageOverlay(p);
		LevelSceneBuilder.AddSolveParts(p);

		// The reward screen, shown when the level is solved: like or dislike the level (the liker, a scene root, keeps itself alive
		// until the server answered), play the next level of the portal for its coin cost, or go back to the map
		Popup reward = UI("Reward screen", p.canvas, typeof(Animator), typeof(Popup), typeof(GameControlerStateTransitionEvent)).GetComponent<Popup>();
		PopupClips(reward.gameObject);
		GameControlerStateTransitionEvent onSolved = reward.GetComponent<GameControlerStateTransitionEvent>();
		onSolved.transitionType = GameController.GameStateTransitionType.OnEnter;
		onSolved.targetState = GameController.GameState.Reward;
		onSolved.fireEvent = new UnityEvent();
		onSolved.fireEvent.AddListener(reward.Show);
		LevelLiker liker = Add<LevelLiker>("Level liker", null);
		Button("Like", reward.transform, liker.LikeCurrentLevel);
		Button("Dislike", reward.transform, liker.DislikeCurrentLevel);
		Button("Map", reward.transform, p.popupManager.ShowExitToWorldMapPopup);
		Button next = Button("Next level", reward.transform);
		GemLockedButton price = next.gameObject.AddComponent<GemLockedButton>();
		price.expenseOrigin = PlayerExpense.Origin.PlayCommunityLevel;
		price.numberOfRequiredGemsText = Text("Coins", next.transform);

		CommunityLevelSolveScene scene = Add<CommunityLevelSolveScene>("Community level solve scene", null);
		scene.PlayCurrentlevelButton = price;
		scene.GoToNextLevelButton = next;
		scene.solveAttemptTracker = p.solveAttemptTracker;
		scene.toggleElementDrawerButton = p.toggleElementDrawerButton;
		scene.levelManager = p.levelManager;
		scene.gameController = p.gameController;
		scene.elementPlacer = p.elementPlacer;
		scene.defaultLevelAsset = LevelSceneBuilder.CampaignLevelAsset("level1");
		scene.DEBUGautoPlay = autoPlay;
	}

	// The overlay the community scenes show their messages in ("Level saved", connection problems, no levels found)
	static void MessageOverlay(LevelSceneParts p)
	{
		MessageOverlay overlay = UI<MessageOverlay>("Message overlay", p.canvas);
		overlay.messageText = Text("Text", overlay.transform);
	}
}
