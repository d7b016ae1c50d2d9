using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Animator))]
public class BombDestructibleObjectScript : MonoBehaviour {

	public AudioClip 	destructionClip;		// Audio clip for the sound the board part will produce when destructed.
	public float 		soundPitchVariation = 0.1f;		// Possible range of pitch variation for the destruction sound effect.
	public float 		soundVolume = 0.311f;			// Volume of the destruction sound effect.

	private bool 		wasDestroyed;		// Flag variable to know if the block was already destroyed, so it doesn't destruct more than once.
	private GameController 				gameController; 						// Reference to the game's automated controller class.
	private ObjectPhysicalPropertiesController 	objectPhysicalController;
	private Animator 	objectAnimator;
	private AudioSource audioSource;		// Reference to the audio source component.
	
	// Use this for initialization, to configure initial properties or get references.
	void Start () {
		gameController = GetComponentInParent<GameController> ();
		objectPhysicalController = GetComponent<ObjectPhysicalPropertiesController> ();
		objectAnimator = GetComponent<Animator> ();
		audioSource = GetComponent<AudioSource> ();

		configureInitialProperties ();

		gameController.OnSolutionStateEntered += resetForSandboxMode;
		gameController.OnCreateStateEntered += resetForSandboxMode;
	}

	// Unregistering from the delegates when destroyed.
	void OnDestroy () {
		gameController.OnSolutionStateEntered -= resetForSandboxMode;
		gameController.OnCreateStateEntered -= resetForSandboxMode;
	}

	// Configuration for all the initial properties the bomb destructible object requires.
	private void configureInitialProperties () {
		wasDestroyed = false;
	}

	// Function that will reset the initial design spot for the board into Create Mode.
	private void resetForSandboxMode () {
		wasDestroyed = false;

		objectAnimator.ResetTrigger ("destroyObject");
		objectAnimator.SetTrigger ("resetObject");
	}



	// BombExploded should be called by the bomb object class to self destruct.
	public void BombExploded () {
		if (wasDestroyed) {
			return;
		}

		wasDestroyed = true;
		if (objectPhysicalController != null) {
			objectPhysicalController.IsObjectDestroyed = true;
		}
		objectAnimator.SetTrigger ("destroyObject");

		audioSource.pitch = 1.0f + Random.Range (-soundPitchVariation, soundPitchVariation);
		audioSource.PlayOneShot (destructionClip, soundVolume);
	}
}
