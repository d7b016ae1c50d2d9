using UnityEngine;

/// <summary>
/// Prevents a general object from overlapping the Layour element's.
/// 
/// It keeps an overlap flag, set whenever an object of interest enters an element
/// collider, and cleared when it leaves and touches nothing else. On each change of the flag,
/// the corresponding code is executed.
/// </summary>
public class PreventPhysicsOverlapScript : MonoBehaviour 
{
	#region Color states

	private static Color invalidColor = new Color(0.8f, 0.2f, 0.2f);
	/// <summary>
	/// White leaves the sprite colors as drawn, since a renderer's color multiplies the sprite.
	/// </summary>
	private static Color validColor = new Color(1f, 1f, 1f);
	
	#endregion

	#region Objects and properties

	public Collider2D[] elementPhysicsColliders;
	public Collider2D[] elementPhysicsTriggers;
	
	private SpriteRenderer[] allElementSpriteRenderers;
	
	private Rigidbody2D objectRigidbody;
	private bool hadRigidBodyComponent = false;

	/// <summary>
	/// True if and only if the associated gamobject is overlapping something else.
	/// </summary>
	private bool isOverlappingObjects = false;
	private GameController.GameState currentConfigurationState;
	
	private GameController gameController;

	#endregion

	#region Unity lifecycle

	private void Awake () {
		allElementSpriteRenderers = GetComponentsInChildren<SpriteRenderer>();
		gameController = GameController.Current;
		// Play disables the checks while Solution and Create enable them; these subscriptions are
		// removed in OnDestroy.
		gameController.OnPlayStateEntered += Disable;
		gameController.OnSolutionStateEntered += Enable;
		gameController.OnCreateStateEntered += Enable;
		configureTriggerProperties();
	}

	private void OnDestroy () {
		gameController.OnPlayStateEntered -= Disable;
		gameController.OnSolutionStateEntered -= Enable;
		gameController.OnCreateStateEntered -= Enable;
	}

	private void Disable () {
		this.enabled = false;
	}

	private void Enable () {
		this.enabled = true;
	}

	private void OnEnable () {

		// Some gameObjects, for instance the ShadowChild list generated elements, might be
		// enabled by the time the gameController is instantiated
		if (gameController != null) {
			ConfigureObjectForSandboxMode();
			// Stores the state just configured so the guard skips redundant reconfiguration.
			currentConfigurationState = gameController.GetCurrentState();
		}
	}

	private void OnDisable () {

		// Some gameObjects, for instance the ShadowChild list generated elements, might be
		// enabled by the time the gameController is instantiated
		if (gameController != null) {
			ConfigureObjectForPlayMode();
			currentConfigurationState = gameController.GetCurrentState();
		}
	}

	#endregion

	#region Sandbox methods

	private void configureTriggerProperties () {
		
		GameController.GameState gameState = gameController.GetCurrentState();

		switch (gameState) {
		case GameController.GameState.Play:
		case GameController.GameState.Reward:
			ConfigureObjectForPlayMode();
			// The configured state is stored after configuring, so the OnEnable that follows Awake
			// hits the guard in ConfigureObjectForSandboxMode and does nothing again.
			currentConfigurationState = GameController.GameState.Play;
			break;
		// Undefined is handled like Create, so the object starts in sandbox configuration.
		case GameController.GameState.Undefined:
		case GameController.GameState.Create:
		case GameController.GameState.Solution:
			ConfigureObjectForSandboxMode();
			currentConfigurationState = GameController.GameState.Create;
			break;
		default:
			break;
		}
	}
	
	/**
	 * Prepares a gameobject for sand box mode.
	 * 
	 * First it tries to retrive the object rigibody; if it fails, it means that is the first time
	 * hte gameobject is configured, so it adds a new rigidbody component.
	 * 
	 * For all the object colliders, it sets the properties so they are triggers.
	 */
	private void ConfigureObjectForSandboxMode () {
		
		// If the object is already configured for the corresponding game state, do nothing
		if (currentConfigurationState == GameController.GameState.Create
		    || currentConfigurationState == GameController.GameState.Solution) {
			return;
		}

		objectRigidbody = GetComponent<Rigidbody2D>();

		if(objectRigidbody == null){
			// Records that this script owns the body, so play mode removes only a body added here
			// and never one the object already had.
			hadRigidBodyComponent = false;
			// Unity only reports trigger events when a Rigidbody2D is involved, so one is added if
			// missing; it is kinematic so physics neither drops it under gravity nor pushes it
			// around.
			objectRigidbody = gameObject.AddComponent<Rigidbody2D>();
			objectRigidbody.isKinematic = true;
		} else {
			hadRigidBodyComponent = true;
		}

		foreach(Collider2D c in elementPhysicsColliders){
			// As triggers, the element colliders report overlaps without pushing other objects
			// apart.
			c.isTrigger = true;
		}
	}
	
	/**
	 * Prepares a gameobject for play mode.
	 * 
	 * For all the object colliders, it sets the properties so they are not triggers (they become
	 * cols).
	 *
	 * Then, if the object did not have a rigidbody by the time the sand box mode was configured, 
	 * it destroys it. The same courtesy would be given to the list created element, who are creating
	 * a local copy of their list prefab, whose rigidbody is serialized with the prefab.
	 */
	private void ConfigureObjectForPlayMode () {

		// If the object is already configured for the corresponding game state, do nothing
		if (currentConfigurationState == GameController.GameState.Play) {
			return;
		}

		foreach(Collider2D c in elementPhysicsColliders){
			c.isTrigger = false;
		}

		if(!hadRigidBodyComponent && objectRigidbody != null) {
			// Destroy takes effect at the end of the frame; dropping the reference now keeps later
			// checks from seeing it.
			Destroy (objectRigidbody);
			objectRigidbody = null;
		}
	}

#endregion
	
	#region Overlaps and entry triggers

	/// <summary>
	/// Raises the trigger enter2D event. When the object being tested enters a trigger collider of the element, the
	/// object is qualified as overlapping
	/// </summary>
	/// <param name="otherCollider">Other collider.</param>
	public void OnTriggerEnter2D (Collider2D otherCollider) {
		
		// Unity still delivers trigger callbacks to a disabled MonoBehaviour, so the enabled flag
		// is checked here by hand.
		if (!this.enabled || isCollectable(otherCollider)) {
			// Overlapping a collectable shouldn't invalidate a solution.
			return;
		}
		
		// Only the change of the flag acts, so repeated enters never add the play button handler
		// twice.
		if(!isOverlappingObjects){
			// the gameobject that I'm testing entered on an element
			isOverlappingObjects = true;
			currentTransformIsInvalid();
		}

	}

	private bool isCollectable (Collider2D otherCollider) {
		
		return otherCollider.GetComponent<Collectable>() != null;
	}

	public void OnTriggerExit2D (Collider2D otherCollider) {
		
		if (!this.enabled) {
			return;
		}
		
		// A non-moving game object can call an OnTriggerExit2D when there was never an OnTriggerEnter2D call.
		// To prevent a false valid state invokation, we are testing the isOverlappingObjects value
		// If the gameobject is still overlapping on something else, do nothing
		if (isOverlappingObjects && !objectRigidbody.IsTouchingLayers()) {
			isOverlappingObjects = false;
			currentTransformIsValid();
		}
	}
	#endregion

	#region Game state updaters

	/// <summary>
	/// Tests the state of the current transform, and updates the game state for a level failed overlap when invalid,
	/// or removes a level failed overlap when it becomes valid
	/// </summary>
	private void currentTransformIsInvalid () {

		showInvalidHint();
		gameController.GameObjectIsOverlapping(gameObject);

		PlayButton playButton = PlayButton.Current;
		// Removed again in currentTransformIsValid, so a handler is attached only while the object
		// is flagged as overlapping.
		playButton.OnTriedToPlayInvalidLevel += HandleOnTriedToPlayInvalidLevel;
	}

	void HandleOnTriedToPlayInvalidLevel ()
	{
		ElementSandboxRenderer elementRenderer = GetComponent<ElementSandboxRenderer>();
		if (elementRenderer != null) {
			elementRenderer.Flash(0.5f, 2);
		}
	}

	private void currentTransformIsValid () {

		hideInvalidHint();
		gameController.GameObjectIsNotOverlapping(gameObject);

		PlayButton playButton = PlayButton.Current;
		// Removing a handler that was never added is a no-op, so this is harmless when called from
		// OnElementRemoved.
		playButton.OnTriedToPlayInvalidLevel -= HandleOnTriedToPlayInvalidLevel;
	}

	/// <summary>
	/// Shows the overlap hint.
	/// </summary>
	private void showInvalidHint () {
		for(int i = allElementSpriteRenderers.Length, c = 0; c < i; c++){
			allElementSpriteRenderers[c].color = invalidColor;
		}
	}

	/// <summary>
	/// Hides the overlap hint.
	/// </summary>
	private void hideInvalidHint () {
		for(int i = allElementSpriteRenderers.Length, c = 0; c < i; c++){
			allElementSpriteRenderers[c].color = validColor;
		}
	}
#endregion
	
	#region Overriden methods

	/// <summary>
	/// Raised when an element is removed from the sandbox
	/// </summary>
	private void OnElementRemoved(){
		
		// Cause a reevaluation of the state of solution/creation panel
		currentTransformIsValid ();
	}
	
	#endregion
}
