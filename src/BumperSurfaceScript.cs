using UnityEngine;

public class BumperSurfaceScript : MonoBehaviour {

	[HideInInspector]
	public bool 				isApplyingBump;						// Variable to save the status of "applying a force"
	public float 				exitBouncingSpeed = 8;				// Scalar value to determine the speed with which the objects will exit the collider.
	public EdgeCollider2D 		surfaceCollider;					// Reference to the surface's edge collider.
	public AudioSource 			bumpSFX;							// Reference to the sound that plays when applying a bump.
	private GameController 		gameController; 					// Reference to the game's automated controller class.
	private Animator 			surfaceAnimator;					// Reference to the animation controller for the bumper's animator.
	private Vector2 			bumpImpulse;						// Vector characterising the impulse that will be applied to objects.
	private bool 				isInPlayMode;						// Flag variable to signal the game in the AP's "play mode".

	// Use this for initialization, for internal script configurations, and to get references.
	void Start () {
		gameController = GetComponentInParent<GameController> ();
		surfaceAnimator = GetComponentInParent<Animator> ();

		configureInitialProperties ();

		gameController.OnPlayStateEntered += onPlayModeStarted;
		gameController.OnSolutionStateEntered += resetForSandboxMode;
		gameController.OnCreateStateEntered += resetForSandboxMode;
	}

	// Unregister from delegates when the object is destroyed.
	void OnDestroy() {
		gameController.OnPlayStateEntered -= onPlayModeStarted;
		gameController.OnSolutionStateEntered -= resetForSandboxMode;
		gameController.OnCreateStateEntered -= resetForSandboxMode;
	}

	// Function to configure the initial properties of the bumper surface.
	private void configureInitialProperties () {
		isInPlayMode = false;
		isApplyingBump = false;
	}

	// Function to reset the bumper surface into sandbox mode; i.e., restarting the game after a play session ends.
	private void resetForSandboxMode () {
		isInPlayMode = false;
		isApplyingBump = false;

		surfaceAnimator.ResetTrigger ("activateBumper");
		surfaceAnimator.ResetTrigger ("hitSurface");
		surfaceAnimator.SetTrigger ("resetSurface");
	}

	// Function to enable the bumper surface details in play mode only; this will be called whenever the game enters in such mode.
	private void onPlayModeStarted () {
		isInPlayMode = true;

		bumpImpulse = transform.TransformDirection (Vector2.up * exitBouncingSpeed);

		surfaceAnimator.SetTrigger ("activateBumper");
	}



	// OnCollisionEnter2D is used to detect when a collider elemenet has hit a surface for the first time.
	void OnCollisionEnter2D (Collision2D collisionObject) {
		if (!isInPlayMode) {
			return;
		}

		if (!isApplyingBump && collisionObject.gameObject.layer == LayerMask.NameToLayer ("PlayerWorld") && collisionObject.rigidbody.IsTouching (surfaceCollider)) {
			surfaceAnimator.SetTrigger ("hitSurface");
			bumpSFX.Play ();
			simulateBounceEffect (collisionObject.rigidbody);
		}
	}

	// OnCollisionStay2D is used for some checks on the bumper surface.
	void OnCollisionStay2D (Collision2D collisionObject) {
		if (!isInPlayMode || isApplyingBump) {
			return;
		}

		if (collisionObject.gameObject.layer == LayerMask.NameToLayer ("PlayerWorld") && collisionObject.rigidbody.IsTouching (surfaceCollider)) {
			surfaceAnimator.SetTrigger ("hitSurface");
			bumpSFX.Play ();
			simulateBounceEffect (collisionObject.rigidbody);
		}
	}

	// Function to simulate and enhance the bounce effect over the marble's velocity, as the physics when backing off isn't very similar to the original.
	private void simulateBounceEffect (Rigidbody2D movingObject) {
		movingObject.velocity += bumpImpulse;
	}
}
