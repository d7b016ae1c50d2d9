using UnityEngine;
using System.Collections;

public class DestructibleBallScript : MonoBehaviour {

	[HideInInspector]
	public Color 			nudgeAdditiveColor;			// Color to denote the "red" light highlights when the object was enoughly hit.
	[Header ("Destructible Parameters")]
	public float 			selfDestructSpeedThreshold = 10.0f;		// Minimum speed that the object will need to reach in order to destruct itself.
	public float 			colorTintThreshold = 2.0f;		// Minimum speed that the object will need to reach in order to start glowing red.

	[Header ("Destruction Sound")]
	public AudioClip 		destructionClip;		// Audio clip to play upon destruction.
	public float 			destructionPitchVariation = 0.1f;										// Possible range of pitch variation for the destruction sound effect.
	public float 			destructionVolume = 0.311f;												// Volume of the destruction sound effect.

	[Header ("Nudge Sound")]
	public AudioClip 		nudgeClip;			// Audio clip to play upon nudging.
	public float 			nudgePitchVariation = 0.1f;												// Possible range of pitch variation for the nudging sound effect.
	public float 			nudgeVolume = 0.311f;													// Volume of the nudging sound effect.

	private Coroutine 		colorTintUpdater;				// Coroutine that contains the function related to updating the color of the NUDGE effect.
	private bool 			wasDestroyed = false;
	private GameController 		gameController; 						// Reference to the game's automated controller class.
	private Animator 		objectAnimator;
	private SpriteCustomShader 	objectSpriteShader;
	private ObjectPhysicalPropertiesController 	objectPhysicalController;
	public Renderer 		ballRenderer;
	private AudioSource 	audioSource;					// Reference to the audio source component.

	// Use this for initialization.
	void Start () {
		gameController = GetComponentInParent<GameController> ();
		objectAnimator = GetComponent<Animator> ();
		objectSpriteShader = GetComponentInChildren<SpriteCustomShader> ();
		objectPhysicalController = GetComponent<ObjectPhysicalPropertiesController> ();
		audioSource = GetComponent<AudioSource> ();


		configureInitialProperties ();

		gameController.OnPlayStateEntered += enteredPlayMode;
		gameController.OnSolutionStateEntered += resetForSandboxMode;
		gameController.OnCreateStateEntered += resetForSandboxMode;
	}

	// Unregistering from the delegates.
	void OnDestroy () {
		gameController.OnPlayStateEntered -= enteredPlayMode;
		gameController.OnSolutionStateEntered -= resetForSandboxMode;
		gameController.OnCreateStateEntered -= resetForSandboxMode;
	}

	// Configuration for all the parameters of the destructible ball object.
	private void configureInitialProperties () {
		wasDestroyed = false;
	}

	// Function to prepare the game board for play mode.
	private void enteredPlayMode () {
		colorTintUpdater = StartCoroutine (UpdateColorTintCoroutine ());
	}

	// Function that will reset the initial design spot for the board into Create Mode.
	private void resetForSandboxMode () {
		if (colorTintUpdater != null) {
			StopCoroutine (colorTintUpdater);
		}

		wasDestroyed = false;

		objectSpriteShader.additiveTint = Color.clear;

		objectAnimator.ResetTrigger ("destroyObject");
		objectAnimator.SetTrigger ("resetObject");
	}

	// Function to update the color tint of the ball while it isn't travelling through a portal.
	private IEnumerator UpdateColorTintCoroutine () {
		PortalEffectScript portalScript = GetComponent<PortalEffectScript> ();

		while (!wasDestroyed) {
			yield return new WaitForFixedUpdate ();

			if (!portalScript.isTravelling) {
				objectSpriteShader.additiveTint = nudgeAdditiveColor;
			}
		}
	}



	// OnCollisionEnter2D is used to detect a hard hit that destroys the ball, or a softer one that nudges it.
	void OnCollisionEnter2D (Collision2D collisionObject) {
		if (wasDestroyed) {
			return;
		}

		float collisionVelocity = Vector2.Dot (collisionObject.relativeVelocity, -collisionObject.contacts [0].normal);
		PhysicsMaterial2D otherMaterial = collisionObject.collider.sharedMaterial;

		bool isColliderBouncy = otherMaterial != null && otherMaterial.bounciness > 0.9f && otherMaterial.bounciness < 1.0f;

		if (!isColliderBouncy && collisionVelocity >= selfDestructSpeedThreshold) {
			destructSelf ();
		} else if (collisionVelocity >= colorTintThreshold) {
			audioSource.pitch = 1.0f + Random.Range (-nudgePitchVariation, nudgePitchVariation);
			audioSource.PlayOneShot (nudgeClip, nudgeVolume);

			objectAnimator.SetTrigger ("nudgeObject");
		}
	}

	// Function to destruct self after an enormous collision hit.
	private void destructSelf () {
		wasDestroyed = true;
		objectPhysicalController.IsObjectDestroyed = true;

		objectAnimator.SetTrigger ("destroyObject");

		audioSource.pitch = 1.0f + Random.Range (-destructionPitchVariation, destructionPitchVariation);
		audioSource.PlayOneShot (destructionClip, destructionVolume);
	}
}
