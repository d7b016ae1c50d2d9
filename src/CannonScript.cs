using UnityEngine;
using System.Collections;

public class CannonScript : MonoBehaviour {

	[Header ("Audio samples")]
	public AudioClip 		chargingClip;		// A reference to the sound that will play when the marble is charging up to fire.
	public AudioClip 		fireClip;			// A reference to the sound that will play when the cannon fires.

	[Header ("Cannon overlap colliders")]
	public Collider2D 		cannonAttractorCollider;		// A reference to the attractor collider that is used to find objects to activate the cannon behaviour.
	public Collider2D 		cannonTipCollider;				// A reference to the cannon's tip collider that indicates the consolidation once the object was fired.

	public float 			impulseSpeed = 13.0f;			// The impulse that will be applied at the body object to project it from the cannon.
	public float 			freezeObjectDelay = 1;			// Delay that the body must stay inside the cannon's attractor radius in order to activate the cannon's firing.
	public float 			positionFreezeThreshold = 0.05f; // The maximum distance that the rigidbody will be allowed to stagnate before activating cannon's firing mode.
	public float 			firingDelay = 0.5f;				// The delay time before the cannon fires and projects the marble at high speed.

	private GameController 				gameController;			// A reference to the game's state and mode controller.
	private Animator 					cannonAnimator;			// A reference to the animator component that controls the cannon's animation states.
	private PointEffector2D 			cannonAttractor;		// A reference to the attractor force that will push the rigidbody into the cannon's tip.
	private Rigidbody2D 				rigidbodyToFire;		// A reference to the rigidbody that will get shot when the cannon activates.
	private ObjectPhysicalPropertiesController rigidbodyPhysicalController;		// A reference to the rigidbody's physical properties in order to keep track of their detainment when needed.
	private AudioSource 				audioPlayer;			// A reference to the audio player component that plays the sounds that the cannon object requires.
	private Vector2 					cannonCenter;			// A reference to the vector indicating the coordinates for the center of the cannon.
	private Vector2 					firingImpulse;			// A reference to the direction and strength that the fired object will have after getting shot.
	private bool 						isInPlayMode;			// A flag variable to indicate if the game is in play mode or not.
	private bool 						isFiring;				// A flag variable to indicate if the rigidbody is firing, so the cannon can take in a second object.

	// Use this for initialization or to configure initial states or properties.
	void Start () {
		gameController = GetComponentInParent<GameController> ();
		cannonAnimator = GetComponent<Animator> ();
		cannonAttractor = GetComponentInChildren<PointEffector2D> ();
		audioPlayer = GetComponent<AudioSource> ();

		configureInitialProperties ();

		gameController.OnPlayStateEntered += enteredPlayMode;
		gameController.OnSolutionStateEntered += resetForSandboxMode;
		gameController.OnCreateStateEntered += resetForSandboxMode;
	}

	// Unregister from delegates when destroyed.
	void OnDestroy () {
		gameController.OnPlayStateEntered -= enteredPlayMode;
		gameController.OnSolutionStateEntered -= resetForSandboxMode;
		gameController.OnCreateStateEntered -= resetForSandboxMode;
	}

	// Function that will configure the initial properties of the cannon object.
	private void configureInitialProperties () {
		isInPlayMode = false;
		cannonAttractor.enabled = false;
	}

	// Function that will prepare the cannon's properties for the playing session.
	private void enteredPlayMode () {
		isInPlayMode = true;

		cannonAttractor.enabled = true;
		cannonTipCollider.enabled = false;

		// The center is cached when play starts, so the cannon must not move during play.
		cannonCenter = cannonAttractorCollider.bounds.center;
		// TransformDirection turns local right into the cannon's current world direction, and
		// scale does not affect it. A cannon rotated 90° fires at (0, 13). The value is taken
		// once, so rotating the cannon during play does not change it.
		firingImpulse = transform.TransformDirection (Vector2.right * impulseSpeed);

		cannonAnimator.SetTrigger ("cannonEnable");
	}

	// Function to restore the cannon's properties into sandbox mode.
	private void resetForSandboxMode () {
		audioPlayer.Stop ();

		isInPlayMode = false;

		cannonAttractor.enabled = true;
		cannonTipCollider.enabled = true;

		isFiring = false;

		// Pending triggers are cleared so that a queued fire or enable does not play after the
		// reset.
		cannonAnimator.ResetTrigger ("cannonPrepareFire");
		cannonAnimator.ResetTrigger ("cannonFire");
		cannonAnimator.ResetTrigger ("cannonEnable");
		cannonAnimator.SetTrigger ("cannonReset");
	}



	// OnTriggerEnter2D starts the firing coroutine when a non-kinematic object able to activate the cannon enters the trigger.
	void OnTriggerEnter2D (Collider2D otherCollider) {
		if (!isInPlayMode || isFiring || otherCollider.attachedRigidbody.isKinematic) {
			return;
		}

		ObjectPhysicalPropertiesController otherPhysicalController = otherCollider.GetComponent<ObjectPhysicalPropertiesController> ();

		if (otherPhysicalController != null && otherPhysicalController.CanActivateCannon) {
			otherPhysicalController.IsCannonActive = true;
			isFiring = true;

			rigidbodyToFire = otherCollider.attachedRigidbody;
			rigidbodyPhysicalController = otherPhysicalController;

			StartCoroutine (fireRigidbodyCoroutine ());
		}
	}

	// OnTriggerStay2D starts the firing coroutine when a non-kinematic object able to activate the cannon stays inside the trigger.
	void OnTriggerStay2D (Collider2D otherCollider) {
		if (!isInPlayMode || isFiring || otherCollider.attachedRigidbody.isKinematic) {
			return;
		}

		ObjectPhysicalPropertiesController otherPhysicalController = otherCollider.GetComponent<ObjectPhysicalPropertiesController> ();

		if (otherPhysicalController != null && otherPhysicalController.CanActivateCannon) {
			otherPhysicalController.IsCannonActive = true;
			isFiring = true;

			rigidbodyToFire = otherCollider.attachedRigidbody;
			rigidbodyPhysicalController = otherPhysicalController;

			StartCoroutine (fireRigidbodyCoroutine ());
		}
	}

	// Function to perform the firing enabling and processing of the cannon's function: pulling in the given marble and firing it high into the air at great speed.
	private IEnumerator fireRigidbodyCoroutine () {
		int layerBeforeChanges = rigidbodyToFire.gameObject.layer;

		rigidbodyToFire.gameObject.layer = LayerMask.NameToLayer ("CannonAttractionLayer");

		cannonAnimator.SetTrigger ("cannonPrepareFire");

		audioPlayer.clip = chargingClip;
		audioPlayer.Play ();

		Vector2 offsetToCenter = Vector2.zero;
		float timeToWait = freezeObjectDelay;

		while (isInPlayMode && !rigidbodyPhysicalController.IsObjectDestroyed && timeToWait > 0 && rigidbodyToFire.IsTouching (cannonAttractorCollider)) {
			yield return new WaitForFixedUpdate ();

			offsetToCenter = rigidbodyToFire.position - cannonCenter;
			// The threshold is compared with the squared distance, so 0.05 allows a distance of
			// about 0.22 units. For example, an offset of (0.2, 0.1) gives 0.04 + 0.01 = 0.05 and
			// still counts as still.
			if (offsetToCenter.sqrMagnitude <= positionFreezeThreshold) {
				timeToWait -= Time.fixedDeltaTime;
			} else {
				// Any drift outside the threshold restarts the countdown, so the body must stay
				// still without a break. With a delay of 1 and 0.02 physics steps, that is 50
				// steps in a row.
				timeToWait = freezeObjectDelay;
			}
		}

		// The body left the attractor before settling, so the cannon lets it go and becomes
		// available again. This is skipped outside play mode because the sandbox reset already
		// clears the flags.
		if (isInPlayMode && !rigidbodyToFire.IsTouching (cannonAttractorCollider)) {
			rigidbodyToFire.gameObject.layer = layerBeforeChanges;
			isFiring = false;
			rigidbodyPhysicalController.IsCannonActive = false;

			cannonAnimator.SetTrigger ("cannonEnable");
			yield break;
		}

		// The body is made kinematic so that neither physics nor the attractor moves it after it
		// is snapped to the center. The layer is restored on every path out of the first loop.
		rigidbodyToFire.isKinematic = true;
		rigidbodyToFire.gameObject.layer = layerBeforeChanges;

		if (!isInPlayMode) {
			yield break;
		}

		if (rigidbodyPhysicalController.IsObjectDestroyed) {
			isFiring = false;
			rigidbodyPhysicalController.IsCannonActive = false;

			cannonAnimator.SetTrigger ("cannonEnable");
			yield break;
		}

		rigidbodyToFire.position = cannonCenter;

		timeToWait = firingDelay;

		while (isInPlayMode && !rigidbodyPhysicalController.IsObjectDestroyed && timeToWait > 0) {
			yield return new WaitForFixedUpdate ();
			timeToWait -= Time.fixedDeltaTime;
		}

		if (!isInPlayMode) {
			yield break;
		}

		if (rigidbodyPhysicalController.IsObjectDestroyed) {
			isFiring = false;
			rigidbodyPhysicalController.IsCannonActive = false;

			yield break;
		}



		yield return new WaitForFixedUpdate ();

		if (isInPlayMode) {
			rigidbodyToFire.isKinematic = false;
			// Velocity is set directly instead of adding a force, so the launch speed does not
			// depend on the body's mass.
			rigidbodyToFire.velocity = firingImpulse;

			cannonAnimator.SetTrigger ("cannonFire");

			audioPlayer.clip = fireClip;
			audioPlayer.Play ();
		}


		// isFiring stays true until the fired body clears the attractor. This stops the trigger
		// callbacks from catching the same body and firing it again at once.
		while (isInPlayMode && rigidbodyToFire.IsTouching (cannonAttractorCollider)) {
			yield return new WaitForFixedUpdate ();
		}

		if (isInPlayMode) {
			cannonAnimator.SetTrigger ("cannonEnable");
		}
		isFiring = false;
		rigidbodyPhysicalController.IsCannonActive = false;
	}
}
