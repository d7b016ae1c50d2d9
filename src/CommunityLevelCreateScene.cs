/*
 * Drives the community level editor scene: on start it picks the level to edit, fills the element
 * drawer with the current portal's element types and hands the level to the LevelManager. The
 * level is the one carried by the last scene transition; when there is none, a template asset is
 * loaded and given a new local identifier and an empty backend identifier. Static fields keep the
 * template choice and the pool of unused templates across scene reloads. UI roots are swapped when
 * the GameController enters or leaves its prepare-for-upload state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using Vexe.Runtime.Extensions;
using Vexe.Runtime.Types;

public class CommunityLevelCreateScene : BaseBehaviour
{
	public TextAsset[] templateLevelAssets;
	public TextAsset defaultLevelAsset;

	/// <summary>
	/// Position in selectedLevelTemplatePossibleIndeces, not in templateLevelAssets; -1 means the
	/// default level asset is used.
	/// </summary>
	private static int selectedLevelTemplateIndex = -1;
	/// <summary>
	/// Indices of templates not yet shown. It is refilled with every index only when it is empty at
	/// Start, so templates cycle without repeats. Example: with 3 assets the pool is [0,1,2];
	/// picking position 1 loads asset 1 and leaves [0,2].
	/// </summary>
	private static List<int> selectedLevelTemplatePossibleIndeces = new List<int>();

	public bool wereChangesMade { get; private set; }
	
	public ElementPlacer elementPlacer;
	public SelectionManager selectionManager;
	public AvailableElementsDrawer elementsDrawer;
	public GameController gameController;
	public HideElements hideElements;
	public Button returnFromPrepareForUploadButton;
	public HintShowMenuButton hintButton;
	public LevelMaximumCoinsCounter coinsCounter;
	public LevelManager levelManager;

	public ButtonAnimator playButtonAnimator;
	public ButtonAnimator toggleElementDrawerButtonAnimator;

	public RectTransform prepareForUploadUIElementRoot;
	public RectTransform createLevelUIElementsRoot;

	private bool isShuttingDown = false;

	private void Start()
	{
		ApplicationManager.Instance.WillExitScene += WillExitScene;

		// fill the possible levels
		if (selectedLevelTemplatePossibleIndeces.Count == 0)
		{
			for (int templateLevelAssetIndex = 0; templateLevelAssetIndex < templateLevelAssets.Length; templateLevelAssetIndex++) 
			{
				selectedLevelTemplatePossibleIndeces.Add(templateLevelAssetIndex);
			}
		}

		// This local, found by FindObjectOfType, is the one used below rather than the serialized
		// levelManager field.
		LevelManager levelManager = FindObjectOfType<LevelManager>();

		gameController.activityType = GameController.GameActivityType.Creating;
		gameController.OnPrepareForUploadStateEntered += OnPrepareForUploadStateEntered;
		gameController.OnPrepareForUploadStateExited += OnPrepareForUploadStateExited;

		Level level = null;

		prepareForUploadUIElementRoot.gameObject.SetActive(false);
		hintButton.gameObject.SetActive(false);
		coinsCounter.gameObject.SetActive(false);

		// little helper so that you can restart f5 the game,
		// and create a level straight away
		SceneTransition lastSceneTransition = ApplicationManager.Instance.LastSceneTransition;
		level = lastSceneTransition.Level;

		if (level == null) {
			TextAsset selectedLevelTemplate = null;
			if (selectedLevelTemplateIndex == -1)
			{
				selectedLevelTemplate = defaultLevelAsset;
			}
			else{
				// The chosen entry is removed so the next random pick only draws from templates
				// not yet used.
				selectedLevelTemplate = templateLevelAssets[selectedLevelTemplatePossibleIndeces[selectedLevelTemplateIndex]];
				selectedLevelTemplatePossibleIndeces.RemoveAt(selectedLevelTemplateIndex);
			}

			level = Level.FromAsset(selectedLevelTemplate);
			level.GenerateNewLocalIdentifier();
			level.backendIdentifier = string.Empty;
		}

		// Only local levels opened with a current portal get a portal-specific community path,
		// stored both on the manager and on the level.
		if (level.IsLocal() && MultiplayerPortal.CurrentPortal != null)
		{
			levelManager.currentLevelPath = 
				GameConfig.Instance.GetLocalLevelCommunityPathForPortal(level, MultiplayerPortal.CurrentPortal);
			level.localPath = levelManager.currentLevelPath;
		}

		DisplayAvailableElements();
		levelManager.InstantiateLevel(level, true);
	}

	private void OnDestroy()
	{
		// While the application quits, OnApplicationQuit has set this flag and the unsubscription
		// is skipped.
		if (isShuttingDown)
		{
			return;
		}

		ApplicationManager.Instance.WillExitScene -= WillExitScene;
	}

	/// <summary>
	/// The Editor should save the selectedLevelTemplateIndex and not get a new level randomly selected from our list
	/// </summary>
	public void GoToRandomTemplate()
	{
		// Unsubscribing first means WillExitScene cannot run for this reload and reset the index
		// just chosen back to -1.
		ApplicationManager.Instance.WillExitScene -= WillExitScene;
		// The upper bound is exclusive, so the result is a valid position in the pool, e.g. 0 or 1
		// when two templates remain.
		selectedLevelTemplateIndex = UnityEngine.Random.Range(0, selectedLevelTemplatePossibleIndeces.Count);
		ApplicationManager.Instance.ReloadScene(true);
	}

	public void GoToDefaultLevel()
	{
		ApplicationManager.Instance.WillExitScene -= WillExitScene;
		selectedLevelTemplateIndex = -1;
		ApplicationManager.Instance.ReloadScene(true);
	}


	/// <summary>
	/// Any scene exit other than the two reload methods above goes back to the default level next
	/// time.
	/// </summary>
	private void WillExitScene()
	{
		selectedLevelTemplateIndex = -1;
	}

	private void OnApplicationQuit()
	{
		isShuttingDown = true;
	}


	private void DisplayAvailableElements()
	{
		// Without a current portal the drawer stays empty.
		ElementType[] elementTypes = MultiplayerPortal.CurrentPortal != null ? MultiplayerPortal.CurrentPortal.ElementTypes : new ElementType[0];
		
		foreach( ElementType elementType in elementTypes )
		{
			elementsDrawer.AddElement( elementType, OnElementChosenFromDrawer, -1 );
		}
	}
	
	private void OnElementChosenFromDrawer( ElementType selectedElementType )
	{
		wereChangesMade = true;
		elementPlacer.PlayElementPlacedAudioClip();
		// The new element is placed at the mouse position converted to world space, then selected.
		GameObject elementPlaced = elementPlacer.PlaceLayoutElement( selectedElementType, Camera.main.ScreenToWorldPoint(Input.mousePosition), false, 0f );
		selectionManager.Select( elementPlaced );
	}

	private void OnPrepareForUploadStateEntered()
	{
		createLevelUIElementsRoot.gameObject.SetActive(false);
		prepareForUploadUIElementRoot.gameObject.SetActive(true);
		hideElements.enabled = true;
	}
	
	private void OnPrepareForUploadStateExited()
	{
		createLevelUIElementsRoot.gameObject.SetActive(true);
		prepareForUploadUIElementRoot.gameObject.SetActive(false);
		hideElements.enabled = false;
	}

	void Update()
	{
		// Runs on the first frame only, after every Start has run, then disables itself.
		gameController.StartEditingLevel();
		enabled = false;
	}
}
