using UnityEngine;
using System.Collections;

[RequireComponent (typeof (Animator))]
[RequireComponent (typeof (AudioSource))]
public class BallDestructiblePlatformScript : MonoBehaviour {

	[HideInInspector]
	public Vector3 			localPositionOffset;
	public float 			impactSpeedThreshold = 10.0f;		// Minimum speed that the element will need to reach in order to destruct the platform.
	public float 			nudgeThreshold = 2.0f;				// Minimum speed that the element will need to reach in order to start glowing red.

	[Header ("Destruction Sound")]
	public AudioClip 		destructionClip;		// Audio clip to play upon destruction.
	public float 			destructionPitchVariation = 0.1f;									// Possible range of pitch variation for the destruction sound effect.
	public float 			destructionVolume = 0.311f;												// Volume of the destruction sound effect.

	[Header ("Nudge Sound")]
	public AudioClip 		nudgeClip;			// Audio clip to play upon nudging.
	public float 			nudgePitchVariation = 0.1f;												// Possible range of pitch variation for the nudging sound effect.
	public float 			nudgeVolume = 0.311f;													// Volume of the nudging sound effect.

	private string 			destructorTag = "BallElementTag";	// The tag of the ball object that will destruct this platform object.
	private Coroutine 		localPositionUpdater;		// Coroutine that contains the updater for the local position, so the platform will keep its position relative to the main board.
	private Vector3 		localPosition;
	private bool 			wasDestroyed = false;		// Variable to catch if the object was already destroyed, so it doesn't fall into a weird state.
	private GameController 	gameController; 			// Reference to the game's automated controller class.
	private Animator 		objectAnimator;
	private AudioSource 	audioSource;				// Reference to the audio source component.

	// Use this for initialization.
	void Start () {
		gameController = GetComponentInParent<GameController> ();
		objectAnimator = GetComponent<Animator> ();
		audioSource = GetComponent<AudioSource> ();

		configureInitialProperties ();

		gameController.OnPlayStateEntered += enteredPlayMode;
		gameController.OnSolutionStateEntered += resetForSandboxMode;
		gameController.OnCreateStateEntered += resetForSandboxMode;
	}

	// Unregistering from the event delegates.
	void OnDestroy () {
		gameController.OnPlayStateEntered -= enteredPlayMode;
		gameController.OnSolutionStateEntered -= resetForSandboxMode;
		gameController.OnCreateStateEntered -= resetForSandboxMode;
	}

	// Configuration for all the parameters of the destructible plaform object.
	private void configureInitialProperties () {
		wasDestroyed = false;
		localPosition = transform.localPosition;
	}

	// Function to prepare the game board for play mode.
	private void enteredPlayMode () {
		localPosition = transform.localPosition;
		localPositionUpdater = StartCoroutine (UpdateLocalPositionRoutine ());
	}

	// Function that will reset the initial design spot for the board into Create Mode.
	private void resetForSandboxMode () {
		if (localPositionUpdater != null) {
			StopCoroutine (localPositionUpdater);
		}

		wasDestroyed = false;

		transform.localPosition = localPosition;

		objectAnimator.ResetTrigger ("destroyObject");
		objectAnimator.SetTrigger ("resetObject");
	}

	// Function to update the platform position relative to the parent.
	private IEnumerator UpdateLocalPositionRoutine () {
		while (!wasDestroyed) {
			yield return new WaitForFixedUpdate ();
			transform.localPosition = localPosition + localPositionOffset;
		}
	}



	// OnCollisionEnter2D will detect the collider from the ball destroyer object if the ball's movement was harsh enough.
	void OnCollisionEnter2D (Collision2D collisionObject) {
		if (wasDestroyed) {
			return;
		}

		if (collisionObject.collider.CompareTag (destructorTag)) {
			float collisionVelocity = Vector2.Dot (collisionObject.relativeVelocity, -collisionObject.contacts [0].normal);
			if (collisionVelocity >= impactSpeedThreshold) {
				destructSelf ();
			} else if (collisionVelocity >= nudgeThreshold) {
				audioSource.pitch = 1.0f + Random.Range (-nudgePitchVariation, nudgePitchVariation);
				audioSource.PlayOneShot (nudgeClip, nudgeVolume);

				objectAnimator.SetTrigger ("nudgeObject");
			}
		}
	}

	// Function to destruct self after an enormous collision hit.
	private void destructSelf () {
		wasDestroyed = true;

		objectAnimator.SetTrigger ("destroyObject");

		audioSource.pitch = 1.0f + Random.Range (-destructionPitchVariation, destructionPitchVariation);
		audioSource.PlayOneShot (destructionClip, destructionVolume);
	}
}
