/*
 * Tracks one selected object and enables or disables the SelectableObjectScript on children of
 * three element roots according to the game controller's state. Start subscribes to state events
 * and applies the current state once; OnDestroy unsubscribes. Select and UnselectAll notify
 * objects through OnSelected and OnUnselected messages. When the user clicks something not
 * selectable, it flashes the layout and landscape children red or, in play state, returns to the
 * previous state and retries the selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectionManager : MonoBehaviour {
	public GameController gameController;
	public ElementPlacer elementPlacer;
	public Transform landscapeElementRoot;
	public Transform layoutElementRoot;
	public Transform solutionElementRoot;

	/// <summary>
	/// Holds at most one object; null means nothing is selected.
	/// </summary>
	GameObject currentlySelectedObject;

	/// <summary>
	/// When false, Select and UnselectAll return without doing anything; it starts true.
	/// </summary>
	private bool canCurrentlySelectionBeChanged = true;

	void Start() {
		gameController.OnInvalidSolutionReached += OnInvalidSolutionReached;
		gameController.OnValidSolutionReached += OnValidSolutionReached;
		gameController.OnPlayStateEntered += OnPlayStateEntered;
		gameController.OnSolutionStateEntered += OnSolutionStateEntered;
		gameController.OnSolutionStateExited += OnSolutionStateExited;
		gameController.OnCreateStateEntered += OnCreateStateEntered;
		gameController.OnCreateStateExited += OnCreateStateExited;

		// Applies the state already active at startup, because entry events raised before this
		// subscription are not received.
		HandleGameControllerState (gameController.GetCurrentState ());
	}

	void OnDestroy() {
		gameController.OnInvalidSolutionReached -= OnInvalidSolutionReached;
		gameController.OnValidSolutionReached -= OnValidSolutionReached;
		gameController.OnPlayStateEntered -= OnPlayStateEntered;
		gameController.OnSolutionStateEntered -= OnSolutionStateEntered;
		gameController.OnSolutionStateExited -= OnSolutionStateExited;
		gameController.OnCreateStateEntered -= OnCreateStateEntered;
		gameController.OnCreateStateExited -= OnCreateStateExited;
	}

	void OnInvalidSolutionReached() {
	}

	void OnValidSolutionReached(){
	}

	/// <summary>
	/// Only Create and Solution change selectability here; other states leave each script as it is.
	/// </summary>
	void HandleGameControllerState (GameController.GameState gameState) {
		switch (gameState) {
			case GameController.GameState.Create:
				ChangeElementsSelectabilityRecursively (layoutElementRoot, true);
				ChangeElementsSelectabilityRecursively (solutionElementRoot, true);
				ChangeElementsSelectabilityRecursively (landscapeElementRoot, true);
				break;
			case GameController.GameState.Solution:
				ChangeElementsSelectabilityRecursively (solutionElementRoot, true);
				ChangeElementsSelectabilityRecursively (layoutElementRoot, false);
				ChangeElementsSelectabilityRecursively (landscapeElementRoot, false);
				break;
		}
	}

	void OnSolutionStateEntered () {
		UnselectAll ();
		ChangeElementsSelectabilityRecursively (solutionElementRoot, true);
	}

	void OnSolutionStateExited () {
		ChangeElementsSelectabilityRecursively (solutionElementRoot, false);
	}

	void OnCreateStateEntered () {
		UnselectAll ();
		ChangeElementsSelectabilityRecursively (layoutElementRoot, true);
		ChangeElementsSelectabilityRecursively (solutionElementRoot, true);
		ChangeElementsSelectabilityRecursively (landscapeElementRoot, true);
	}

	/// <summary>
	/// Leaving Create disables all three roots, so the next state's entry handler must re-enable
	/// whatever it allows.
	/// </summary>
	void OnCreateStateExited () {
		ChangeElementsSelectabilityRecursively (layoutElementRoot, false);
		ChangeElementsSelectabilityRecursively (solutionElementRoot, false);
		ChangeElementsSelectabilityRecursively (landscapeElementRoot, false);
	}

	/// <summary>
	/// Only direct children are visited, since iterating a Transform yields its immediate children;
	/// grandchildren keep their enabled state, and children without the script are skipped.
	/// </summary>
	private void ChangeElementsSelectabilityRecursively(Transform elementRoot, bool isSelectable) {
		foreach (Transform child in elementRoot) {
			SelectableObjectScript selectableScript = child.GetComponent<SelectableObjectScript> ();
			if( selectableScript != null ) {
				selectableScript.enabled = isSelectable;
			}
		}
	}

	void OnPlayStateEntered() {
		UnselectAll ();
	}

	public void Select(GameObject objectToBeSelected) {
		if(!canCurrentlySelectionBeChanged)
		{ return; }

		// Reselecting the current object sends no messages.
		if (currentlySelectedObject == objectToBeSelected) {
			return;
		}

		// The old object gets OnUnselected before the new one gets OnSelected; DontRequireReceiver
		// lets objects without handlers be selected.
		if (currentlySelectedObject != null) {
			currentlySelectedObject.SendMessage ("OnUnselected", SendMessageOptions.DontRequireReceiver);
		}

		currentlySelectedObject = objectToBeSelected;
		currentlySelectedObject.SendMessage ("OnSelected", SendMessageOptions.DontRequireReceiver);
	}

	public void UnselectAll () {
		if(!canCurrentlySelectionBeChanged)
		{ return; }

		if (currentlySelectedObject != null) {
			currentlySelectedObject.SendMessage ("OnUnselected", SendMessageOptions.DontRequireReceiver);
			currentlySelectedObject = null;
		}
	}

	/// <summary>
	/// Solution state only highlights; Play first returns to the last state, then selects or
	/// highlights; other states do nothing.
	/// </summary>
	public void UserTriedToSelectUnselectableObject(GameObject gameObject) {
		if (gameController.GetCurrentState () == GameController.GameState.Solution) {
			FocusAllUnselectableElements ();
		} else if (gameController.GetCurrentState () == GameController.GameState.Play) {
			gameController.ReturnToLastState ();

			// Checked after ReturnToLastState, so the rule uses the restored state, not Play.
			if(canSelectObject(gameObject))
				Select (gameObject);
			else
				FocusAllUnselectableElements ();
		}
	}

	/// <summary>
	/// Solution elements are selectable in Solution or Create; layout and landscape elements only
	/// in Create. Example: a layout element in Solution state returns false.
	/// </summary>
	private bool canSelectObject(GameObject gameObject) {
		GameController.GameState currentGameControllerState = gameController.GetCurrentState ();

		return (elementPlacer.isElementInSolution (gameObject) && (currentGameControllerState == GameController.GameState.Solution || currentGameControllerState == GameController.GameState.Create)) ||
			((elementPlacer.isElementInLayout (gameObject) || elementPlacer.isElementInLandscape (gameObject)) &&
			currentGameControllerState == GameController.GameState.Create);
	}

	private void FocusUnselectableElement(GameObject element) {
		ElementSandboxRenderer sandboxRenderer = element.GetComponent<ElementSandboxRenderer> ();
		sandboxRenderer.Tint (Color.red, 2f);
	}

	/// <summary>
	/// Solution children are left untinted, since they are the ones that can still be chosen in
	/// Solution state.
	/// </summary>
	private void FocusAllUnselectableElements() {
		foreach (Transform child in layoutElementRoot) {
			FocusUnselectableElement(child.gameObject);
		}

		foreach (Transform child in landscapeElementRoot) {
			FocusUnselectableElement(child.gameObject);
		}
	}

	/// <summary>
	/// Routes a new element by its parent transform; elements under none of the three roots are
	/// ignored.
	/// </summary>
	private void OnElementCreated(GameObject createdElement) {
		Transform elementTransform = createdElement.transform;

		if (elementTransform.parent == layoutElementRoot) {
			OnLayoutElementCreated (createdElement);
		} else if (elementTransform.parent == landscapeElementRoot) {
			OnLandscapeElementCreated (createdElement);
		} else if (elementTransform.parent == solutionElementRoot) {
			OnSolutionElementCreated (createdElement);
		}
	}

	private void OnLayoutElementCreated(GameObject createdElement) {
		GameController.GameState currentGameState = gameController.GetCurrentState ();

		// A new layout element starts unselectable outside Create, matching what the state
		// handlers did to its siblings.
		if (currentGameState != GameController.GameState.Create) {
			SelectableObjectScript scriptToConfigure = createdElement.GetComponent<SelectableObjectScript> ();
			if (scriptToConfigure != null) {
				scriptToConfigure.enabled = false;
			}
		}
	}

	private void OnLandscapeElementCreated(GameObject createdElement) {
		GameController.GameState currentGameState = gameController.GetCurrentState ();


		// Same rule as layout elements: selectable only in Create.
		if (currentGameState != GameController.GameState.Create) {
			SelectableObjectScript scriptToConfigure = createdElement.GetComponent<SelectableObjectScript> ();
			if (scriptToConfigure != null) {
				scriptToConfigure.enabled = false;
			}
		}
	}

	private void OnSolutionElementCreated(GameObject createdElement) {
		GameController.GameState currentGameState = gameController.GetCurrentState ();

		// Solution elements stay selectable in Solution and Create, matching canSelectObject.
		if (currentGameState != GameController.GameState.Solution && currentGameState != GameController.GameState.Create) {
			SelectableObjectScript scriptToConfigure = createdElement.GetComponent<SelectableObjectScript> ();
			if (scriptToConfigure != null) {
				scriptToConfigure.enabled = false;
			}
		}
	}
}
