/*
 * Turns touch input into dragging, two-finger or handle rotation, and horizontal nudging of one
 * selected element, with sprite opacity and sounds as feedback. ConnectToGameObject binds a
 * target, starts a drag for the finger already down and hands that touch to the capture script.
 * The capture callbacks then count fingers and choose movement or rotation, and Unconnect releases
 * the target and hides the helper. Positions snap to a grid of dragSnapIncrement times
 * dragSnapReferenceUnit, and angles snap to angleSnapIncrementValue steps. Two flags hold the game
 * controller's validity reports so the valid clip plays once after an invalid drop.
 */
using UnityEngine;
using Vexe.Runtime.Types;

/// <summary>
/// The class responsible for selecting 
/// </summary>
public class ElementControlHelper : MonoBehaviour
{
	/// <summary>
	/// Set in Start and cleared in OnDestroy, so it stays null until this helper's Start has run.
	/// </summary>
	public static ElementControlHelper instance = null;
	
	[Header("Dragging sprites")]
	public RotationHandler rotationHandler;
	public FlipHandler flipHandler;
	public ElementPlacer elementPlacer;
	public GameController gameController;
	public RemoveElementButton removeElementButton;

	
	[Header("Audio feedback")]
	public AudioSource sfxPlayer;
	public AudioClip objectSelectedClip;
	public AudioClip objectUnselectedClip;
	public AudioClip objectMoveClip;
	public AudioClip objectRotateClip;
	
	[Header("Audio feedback - physics overlap")]
	public AudioClip gameSolutionInvalid;
	public AudioClip gameSolutionValid;

	[Header("Misc")]
	public SpriteRenderer[] focusOnRotation;
	public SpriteRenderer[] focusOnMove;
	
	[Header("Tutorial")]
	public Animator tutorialAnimator;

	private DragNotificationCenter dragNotificationCenter;
	private TouchCaptureScript touchCapture;
	/// <summary>
	/// Set by ConnectToGameObject after it has already started the drag itself, so the capture
	/// start for that same press does not count the finger a second time.
	/// </summary>
	private bool ignoreNextInputCaptureStart;

	private ElementConfiguration config;

	/// <summary>
	/// Null while disconnected, which is why the helper is kept disabled then: LateUpdate reads it.
	/// </summary>
	private GameObject target = null;
	
	/// <summary>
	/// Raised by HandleMovementOnInputStart and OnSecondInputCaptureStart and lowered by both stop
	/// handlers. A value of 2 turns first-finger moves into rotation, and Unconnect resets it to 0.
	/// </summary>
	private int numberOfFingersDown = 0;
	/// <summary>
	/// Vector from the first to the second finger at the moment the second finger landed, used as
	/// the baseline for two-finger rotation.
	/// </summary>
	private Vector2 fingersInitialDistanceVec;
	private Vector2 secondFingerPosition;
	private Vector2 firstFingerPosition;
	
	// position stuff
	private Vector2 objectPosition;
	/// <summary>
	/// With objectPosition, forms the drag baseline: the element goes to objectPosition plus the
	/// finger's offset from inputStart.
	/// </summary>
	private Vector2 inputStart;

	// rotation stuff
	private Vector2 inputInitialWorldPosition;
	/// <summary>
	/// Element pivot in world space when handle rotation began; both rotation vectors are measured
	/// from this fixed point.
	/// </summary>
	private Vector2 elementInitialWorldPosition;
	private Vector2 initialRotationVector;
	/// <summary>
	/// Rotation at the start of a gesture; each update sets this plus the snapped angle, so
	/// snapping steps do not accumulate.
	/// </summary>
	private Vector3 initialEulerAngles;

	private bool solutionIsCurrentlyValid = true;
	/// <summary>
	/// Validity recorded at the last drop; while false, the next valid report plays the valid clip
	/// once.
	/// </summary>
	private bool solutionWasValidOnTouchStop = true;

	#region Snapping Variables

	[Header("Snapping vars")]
	public float dragSnapReferenceUnit = 1.5058824f;
	public float dragSnapIncrement = 0.1f;
	/// <summary>
	/// Degrees per rotation step; the unsigned angle between two vectors is rounded to a multiple
	/// of this.
	/// </summary>
	public float angleSnapIncrementValue = 11.25f;

	#endregion
	
	#region Unity lifecycle
	
	void Start () {

		dragNotificationCenter = FindObjectOfType<DragNotificationCenter>();
		touchCapture = FindObjectOfType<TouchCaptureScript>();

		gameController.OnValidSolutionReached += solutionBecameValid;
		gameController.OnInvalidSolutionReached += solutionBecameInvalid;
		
		instance = this;
		// Starting disabled keeps LateUpdate from running before ConnectToGameObject has set a
		// target.
		this.enabled = false;
	}

	void OnDestroy () {
		instance = null;

		if (gameController != null) {
			gameController.OnValidSolutionReached -= solutionBecameValid;
			gameController.OnInvalidSolutionReached -= solutionBecameInvalid;
		}
	}
	
	#endregion

	#region Button events

	
	/// <summary>
	/// The nudge is applied before snapping, so the real shift is to the nearest grid line. With a
	/// step of 0.15, x = 0 becomes 0.2, 0.2 / 0.15 = 1.33 rounds to 1, and the element ends at
	/// 0.15.
	/// </summary>
	public void OnNudgeToRightButtonClicked() {
		float nudgeEffect = .2f;
		
		NudgeElements(nudgeEffect);
	}
	
	public void OnNudgeToLeftButtonClicked() {
		float nudgeEffect = -.2f;
		
		NudgeElements(nudgeEffect);
	}
	
	/// <summary>
	/// Nudges all layout and solution elements horizontally by some units
	/// </summary>
	/// <param name="nudgeEffect">Nudge effect.</param>
	private void NudgeElements (float nudgeEffect) {
		
		// Layout and solution elements get the same shift, so they stay aligned; each keeps its
		// own snapped y and its z.
		GameObject[] allLayoutElements = elementPlacer.GetAllLayoutElements();
		GameObject[] allSolutionElements = elementPlacer.GetAllSolutionElements();
		
		for (int i = 0; i < allLayoutElements.Length; i++) {
			
			GameObject layoutElement = allLayoutElements[i];
			Vector2 newObjectPosition = layoutElement.transform.position;
			
			newObjectPosition.x += nudgeEffect;
			newObjectPosition = getSnappedPosition(newObjectPosition);
			
			layoutElement.transform.position = new Vector3(newObjectPosition.x,
			                                               newObjectPosition.y,
			                                               layoutElement.transform.position.z);
			
			
		}
		
		for (int i = 0; i < allSolutionElements.Length; i++) {
			
			GameObject solutionElement = allSolutionElements[i];
			Vector2 newObjectPosition = solutionElement.transform.position;
			
			newObjectPosition.x += nudgeEffect;
			newObjectPosition = getSnappedPosition(newObjectPosition);
			
			solutionElement.transform.position = new Vector3(newObjectPosition.x,
			                                                 newObjectPosition.y,
			                                                 solutionElement.transform.position.z);
			
			
		}
		
	}
	
	#endregion

	#region Capture input loop

	/// <summary>
	/// Raises the input capture start event. This CAPTURE input loop captures the input iteration
	/// for only one finger when in rotation mode.
	/// </summary>
	/// <param name="inputCoords">Input coords.</param>
	private void OnInputCaptureStart (TouchCaptureScript.InputCoords inputCoords) {
		
		Vector3 inputWorldLocation = inputCoords.world;
		
		// The first input start is already handled when connecting to the gameObject, so
		// the method returns without doing anything for that one call
		if (ignoreNextInputCaptureStart) {
			ignoreNextInputCaptureStart = false;
			return;
		}

		// Reached for a fresh press while connected, restarting the drag from the current finger
		// and object positions.
		HandleMovementOnInputStart (inputWorldLocation);
	}
	
	private void OnInputCaptureMoved (TouchCaptureScript.InputCoords inputCoords) {

		Vector3 inputWorldLocation = inputCoords.world;
		// Kept current on every move so the two-finger vector and any later drag rebase use the
		// latest first-finger position.
		firstFingerPosition = inputWorldLocation;
		
		// use the touch capture rotate input loop instead.
		if (numberOfFingersDown == 2) {
			HandleTwoFingerRotation();
			return;
		}
		
		HandleMovementOnInputMoved(inputWorldLocation);
	}
	
	private void OnInputCaptureStop (TouchCaptureScript.InputCoords inputCoords) {

		Vector3 inputWorldLocation = inputCoords.world;
		ignoreNextInputCaptureStart = false;
		
		firstFingerPosition = inputWorldLocation;
		// Movement stop runs unless the count is still 2 after this finger's decrement.
		numberOfFingersDown--;
		
		if (numberOfFingersDown == 2) {
			return;
		}
		
		HandleMovementOnInputStop (inputWorldLocation);
	}

	#endregion
	
	#region Rotate input loop

	/// <summary>
	/// Raises the input capture start event. This ROTATE input loop captures the input iteration
	/// for only one finger when in movement mode
	/// </summary>
	private void OnSecondInputCaptureStart (TouchCaptureScript.InputCoords inputCoords) {

		Vector3 inputWorldLocation = inputCoords.world;
		
		// A second touch while the first is down brings the count to 2, which turns later moves of
		// either finger into rotation.
		numberOfFingersDown++;
		secondFingerPosition = inputWorldLocation;
		
		if (numberOfFingersDown == 2) {
			UpdateMovementFocus(false);
			UpdateRotationFocus(false);
			
			// Taken once per two-finger gesture; HandleTwoFingerRotation compares the live finger
			// vector against it.
			fingersInitialDistanceVec = secondFingerPosition - firstFingerPosition;
			
			initialEulerAngles = target.transform.localEulerAngles;
		}
		
	}
	
	private void OnSecondInputCaptureMoved (TouchCaptureScript.InputCoords inputCoords) {

		Vector3 inputWorldLocation = inputCoords.world;
		secondFingerPosition = inputWorldLocation;
		
		// when two fingers are used, we should perform rotations
		if (numberOfFingersDown == 2) {
			HandleTwoFingerRotation();
		}
	}
	
	private void OnSecondInputCaptureStop (TouchCaptureScript.InputCoords inputCoords) {

		//if only moved by rotation, the ojbect X and Y position should not change
		inputStart = firstFingerPosition;
		// Rebasing here makes a remaining finger continue moving the element from where it now is,
		// instead of jumping by its offset from the original press.
		objectPosition = getSnappedPosition(target.transform.localPosition);
		
		numberOfFingersDown--;
		
		UpdateRotationFocus(false);
	}

	#endregion
	
	#region Movement helper methods

	/// <summary>
	/// Used by ConnectToGameObject and OnInputCaptureStart. It snaps the element onto the grid
	/// first, so the baseline objectPosition is a grid point, and records the press as inputStart.
	/// </summary>
	private void HandleMovementOnInputStart(Vector3 inputWorldLocation){

		UpdateRotationFocus(false);
		UpdateMovementFocus(true);

		firstFingerPosition = inputWorldLocation;
		numberOfFingersDown++;
		
		Vector2 inputWorldPoint = new Vector2(inputWorldLocation.x, inputWorldLocation.y);
		
		objectPosition = getSnappedPosition(target.transform.localPosition);
		target.transform.localPosition = new Vector3(objectPosition.x, objectPosition.y, target.transform.localPosition.z);

		inputStart = inputWorldPoint;
		
		// The start here pairs with ElementEndedDrag in HandleMovementOnInputStop, giving one
		// start and one end per drag.
		dragNotificationCenter.ElementStartedDrag(target.gameObject);
		
		//Play drag start sound
		sfxPlayer.clip = objectMoveClip;
		sfxPlayer.Play();
	}
	
	private void HandleMovementOnInputMoved (Vector3 inputWorldLocation) {

		Vector2 inputWorldPoint = new Vector2(inputWorldLocation.x, inputWorldLocation.y);

		// Recomputed from the baseline on every move, not accumulated. With a baseline of (1.05,
		// 0), a press at (2, 2) and the finger now at (2.4, 2.1), the result is (1.45, 0.1) before
		// snapping.
		Vector2 finalObjectPosition = objectPosition + (inputWorldPoint - inputStart);
		
		//CORRECT POSITION IF NEEDED (To Snap Position)
		finalObjectPosition = getSnappedPosition(finalObjectPosition);
		
		target.transform.localPosition = new Vector3 (finalObjectPosition.x, finalObjectPosition.y, target.transform.localPosition.z);
	}

	private void HandleMovementOnInputStop (Vector3 inputWorldLocation) {

		UpdateMovementFocus(false);

		dragNotificationCenter.ElementEndedDrag(target.gameObject);
		
		playMoveSound();
		playSolutionStateSound();
	}

	/// <summary>
	/// Snaps to the nearest multiple of dragSnapReferenceUnit x dragSnapIncrement
	/// </summary>
	/// <returns>The snapped position</returns>
	private Vector2 getSnappedPosition (Vector2 position) {

		Vector2 newPosition = position;

		// Round to the nearest multiple of dragSnapIncrement x dragSnapReferenceUnit
		float roundingReferenceValue = 1 / (dragSnapIncrement * dragSnapReferenceUnit);

		// Each axis snaps independently. With a step of 0.15, roundingReferenceValue is 6.67; x =
		// 1.0 gives 6.67, which rounds to 7, and 7 / 6.67 = 1.05.
		newPosition.x = Mathf.Round(position.x * roundingReferenceValue) / roundingReferenceValue;
		newPosition.y = Mathf.Round(position.y * roundingReferenceValue) / roundingReferenceValue;

		return newPosition;
	}
	
	#endregion
	
	#region Rotation helper methods

	private void HandleTwoFingerRotation () {

		// Non-rotatable elements ignore two-finger gestures, though the fingers are still counted.
		if (!config.isRotatable) {
			return;
		}

		Vector2 currentFingerPositionVec = secondFingerPosition - firstFingerPosition;
		HandleVecRotation(fingersInitialDistanceVec, currentFingerPositionVec);
	}

	/// <summary>
	/// Rotates the target to match the angles between the two provided vectors.
	/// </summary>
	/// <param name="initialVec">Initial vec.</param>
	/// <param name="currentVec">Current vec.</param>
	private void HandleVecRotation (Vector2 initialVec, Vector2 currentVec) {
		
		// convert angle to positive
		float angle = Vector2.Angle(initialVec, currentVec);

		// use increment
		angle = Mathf.RoundToInt(angle / angleSnapIncrementValue) * angleSnapIncrementValue;

		// Vector2.Angle is unsigned, so the z of the cross product gives the direction, and a
		// negative z makes the turn negative. For example, 30 degrees clockwise gives 30 / 11.25 =
		// 2.67, which rounds to 3, so the result is -33.75.
		Vector3 cross = Vector3.Cross(initialVec, currentVec);
		if (cross.z < 0) {angle = -angle;}
		
		float previousZRotation = target.transform.localEulerAngles.z;
		
		Vector3 newEulerAngles = new Vector3(0, 0, initialEulerAngles.z + angle);
		target.transform.localEulerAngles = newEulerAngles;
		// Update the rotation handler to match the angle as well. They should always move together.
		rotationHandler.transform.localEulerAngles = newEulerAngles;
	
		
		// Because the angle is snapped, z only changes when a new step is crossed, so the sound
		// fires per step rather than per move.
		if (previousZRotation != target.transform.localEulerAngles.z) {
			playRotationSound ();
		}
	}

	/// <summary>
	/// Rotation by handle measures the angle at the element's pivot, between the vector to the
	/// first input and the vector to the current input.
	/// </summary>
	public void OnRotationInputCaptureStart (Vector3 inputWorldLocation) {
		
		UpdateRotationFocus(true);
		
		// TransformPoint of the local origin gives the pivot's world position, which stays fixed
		// for the whole gesture.
		elementInitialWorldPosition = target.transform.TransformPoint(Vector2.zero);;
		inputInitialWorldPosition = inputWorldLocation;
		
		initialRotationVector = inputInitialWorldPosition - elementInitialWorldPosition;
		
		initialEulerAngles = target.transform.localEulerAngles;
		
		sfxPlayer.clip = objectRotateClip;
		sfxPlayer.Play();
	}

	public void OnRotationInputCaptureMoved (Vector3 inputWorldLocation) {
		
		Vector2 myInputWorldLocation = new Vector2(inputWorldLocation.x, inputWorldLocation.y);
		
		Vector2 currentRotationVector = myInputWorldLocation - elementInitialWorldPosition;
		
		HandleVecRotation(initialRotationVector, currentRotationVector);
	}

	public void OnRotationInputCaptureStop (Vector3 inputWorldLocatio) {
		
		UpdateRotationFocus(false);
		
		playSolutionStateSound();
	}

	#endregion
	
	#region Play method

	/// <summary>
	/// Each call subscribes to the remove-area events, so Unconnect must run between two connects
	/// or the handlers would be added twice.
	/// </summary>
	public void ConnectToGameObject(GameObject gameObject){

		flipHandler.SetTarget(gameObject);

		this.gameObject.SetActive(true);
		this.enabled = true;
		
		sfxPlayer.PlayOneShot(objectSelectedClip);

		target = gameObject;
		config = target.GetComponent<ElementConfiguration>();

		// Handles appear only for operations the element's configuration allows, and the rotation
		// handle starts at the element's current angle.
		rotationHandler.gameObject.SetActive(config.isRotatable);
		rotationHandler.transform.localEulerAngles = gameObject.transform.localEulerAngles;

		flipHandler.gameObject.SetActive(config.isFlippable);

		Vector2 targetPosition = target.transform.position;
		transform.position = new Vector3 (targetPosition.x, targetPosition.y, transform.position.z);


		// Set the first finger press to start drag.
		firstFingerPosition = touchCapture.FirstFingerPositionWorldCoord();
		ignoreNextInputCaptureStart = true;
		// The drag starts directly from the finger already on screen, and then that touch is
		// handed to this helper's object so its move and stop events arrive here.
		HandleMovementOnInputStart(firstFingerPosition);
		touchCapture.SetObjectBeingCapturedByFirstTouch(this.gameObject);

		removeElementButton.OnElementEnteredRemoveArea += OnElementEnteredRemoveArea;
		removeElementButton.OnElementExitedRemoveArea += OnElementExitedRemoveArea;
	}

	public void Unconnect() {
		
		target = null;

		this.enabled = false;
		
		//Play deselection sound
		sfxPlayer.PlayOneShot(objectUnselectedClip);

		//Get it out of the way
		Vector3 newPosition = transform.position;
		// Moving far along x as well as deactivating keeps the helper off the visible area.
		newPosition.x = -1000;

		transform.position = newPosition;
		UpdateMovementFocus(false);
		UpdateRotationFocus(false);

		this.gameObject.SetActive(false);
		// Reset so the next connection counts fingers from zero.
		numberOfFingersDown = 0;

		removeElementButton.OnElementEnteredRemoveArea -= OnElementEnteredRemoveArea;
		removeElementButton.OnElementExitedRemoveArea -= OnElementExitedRemoveArea;

	}

	/// <summary>
	/// Every highlight dims to the hidden level while over the remove button, and leaving restores
	/// only the movement group.
	/// </summary>
	private void OnElementEnteredRemoveArea () {
		Hide();
	}

	private void OnElementExitedRemoveArea () {
		UpdateMovementFocus(true);
	}

	/// <summary>
	/// Runs after the frame's Update movement, keeping the helper's x and y on the target and its
	/// own z. It runs only while enabled, that is, while a target is set.
	/// </summary>
	private void LateUpdate () {
		Vector2 targetPosition = target.transform.position;
		transform.position = new Vector3 (targetPosition.x, targetPosition.y, transform.position.z);
	}

	#endregion
	
	#region Public Sound Effects
	
	private void playMoveSound() {
		//Play drag stop sound
		sfxPlayer.clip = objectMoveClip;
		sfxPlayer.Play();
	}

	/// <summary>
	/// Skipped while any clip plays, so fast steps do not restart the sound.
	/// </summary>
	private void playRotationSound() {
		if(!sfxPlayer.isPlaying){
			sfxPlayer.clip = objectRotateClip;
			sfxPlayer.Play();
		}
	}

	/// <summary>
	/// Records validity at the drop. An invalid drop plays the invalid clip at once, while a valid
	/// drop stays silent here.
	/// </summary>
	private void playSolutionStateSound() {
		
		solutionWasValidOnTouchStop = solutionIsCurrentlyValid;

		if (!solutionIsCurrentlyValid) {
			sfxPlayer.PlayOneShot(gameSolutionInvalid);
		}
	}
	
	#endregion

	#region Game Controller events
	
	private void solutionBecameValid () {
		solutionIsCurrentlyValid = true;
		// For example, an invalid drop plays the invalid clip and sets the flag to false; the next
		// valid report plays the valid clip and sets it back, so later valid reports stay silent.
		if(!solutionWasValidOnTouchStop){
			
			sfxPlayer.PlayOneShot(gameSolutionValid);
			solutionWasValidOnTouchStop = true;
		}
	}
	
	/// <summary>
	/// Only records the state; the invalid clip waits for the next drop.
	/// </summary>
	private void solutionBecameInvalid () {
		solutionIsCurrentlyValid = false;
	}
	
	#endregion

	#region Visual Focus helpers

	/// <summary>
	/// Updates the movement focus.
	/// </summary>
	/// <param name="focus">If set to <c>true</c> focus.</param>
	private void UpdateMovementFocus (bool focus) {
		// Movement highlights go to alpha 0.6 when focused and 0.3 otherwise.
		for (int i = 0; i < focusOnMove.Length; i++) {
			SpriteRenderer sprite = focusOnMove[i];
			if (focus) {
				FocusSpriteRenderer(sprite);
			} else {
				UnfocusSpriteRenderer(sprite);
			}
		}
	}

	/// <summary>
	/// Alpha 0.1 is lower than the unfocused level, so the handles nearly vanish over the remove
	/// area.
	/// </summary>
	private void Hide () {
		for (int i = 0; i < focusOnMove.Length; i++) {
			SpriteRenderer sprite = focusOnMove[i];
			HideSpriteRenderer(sprite);
		}

		for (int i = 0; i < focusOnRotation.Length; i++) {
			SpriteRenderer sprite = focusOnRotation[i];
			HideSpriteRenderer(sprite);
		}
	}

	/// <summary>
	/// Updates the rotation focus.
	/// </summary>
	/// <param name="focus">If set to <c>true</c> focus.</param>
	private void UpdateRotationFocus(bool focus) {
		for (int i = 0; i < focusOnRotation.Length; i++) {
			SpriteRenderer sprite = focusOnRotation[i];
			if (focus) {
				FocusSpriteRenderer(sprite);
			} else {
				UnfocusSpriteRenderer(sprite);
			}
		}
	}

	/**
	 * Explicitly sets the opacity on a sprite component so they are
	 * visually prominent
	 */
	private void FocusSpriteRenderer(SpriteRenderer sprite) {
		// Only alpha changes, and the sprite's own colour is kept.
		Color oldColor = sprite.color;
		oldColor.a = 0.6f;
		sprite.color = oldColor;
	}

	/**
	 * Explicitly sets a lower opacity for sprites so the do not
	 * catch attention
	 */
	private void UnfocusSpriteRenderer (SpriteRenderer sprite) {
		Color oldColor = sprite.color;
		oldColor.a = 0.3f;
		sprite.color = oldColor;
	}

	private void HideSpriteRenderer (SpriteRenderer sprite) {
		Color oldColor = sprite.color;
		oldColor.a = 0.1f;
		sprite.color = oldColor;
	}

	#endregion
}
