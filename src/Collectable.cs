/*
 * Turns a gem into a pickup that only works during play. Its trigger collider stays off until the
 * play state begins. When a ball whose name starts with either prefix enters the trigger, the gem
 * turns its collider off, plays its pickup animation and sound, and bumps the shared counter.
 * Entering the solution or create state resets the animation and makes the gem inert again. Start
 * reads both controllers' Current fields, so both must be assigned before this Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class Collectable : MonoBehaviour {
	public CircleCollider2D gemCollider;
	public SpriteRenderer spriteRenderer;
	public AudioSource collectAudioPlayer;
	public Animator animator;

	CollectableController collectableController;
	GameController gameController;

	string activationName = "PlayerBall";
	string activationNameAlt = "DestructibleBall";


	void Start() {
		gameController = GameController.Current;
		collectableController = CollectableController.Current;

		configureInitialProperties();

		gameController.OnPlayStateEntered += OnPlayStateEntered;
		gameController.OnSolutionStateEntered += ResetForSandboxMode;
		gameController.OnCreateStateEntered += ResetForSandboxMode;
	}

	void OnDestroy () {
		if (gameController != null) {
			gameController.OnPlayStateEntered -= OnPlayStateEntered;
			gameController.OnSolutionStateEntered -= ResetForSandboxMode;
			gameController.OnCreateStateEntered -= ResetForSandboxMode;	
		}
	}

	void configureInitialProperties() {
		gemCollider.enabled = false;
	}

	void OnPlayStateEntered() {
		gemCollider.enabled = true;
		// Turning the component back on lets OnTriggerEnter2D, which checks enabled, accept
		// pickups again.
		enabled = true;
	}

	void ResetForSandboxMode() {
		// Clearing a pending "Picked up" trigger stops a pickup queued just before the reset from
		// firing after it.
		animator.ResetTrigger("Picked up");
		animator.SetTrigger("Reset");

		enabled = false;
		gemCollider.enabled = false;
	}

	void OnTriggerEnter2D(Collider2D otherCollider) {
		string otherName = otherCollider.gameObject.name;

		// Unity still sends trigger events to a disabled MonoBehaviour, so this check is what
		// keeps the gem inert outside play.
		if (enabled) {
			// The prefix match also accepts instantiated copies, such as "PlayerBall(Clone)".
			if (otherName.StartsWith(activationName) || otherName.StartsWith(activationNameAlt)) {
				// Turning the collider off first means each gem counts at most once per play
				// session.
				gemCollider.enabled = false;
				animator.ResetTrigger("Reset");
				animator.SetTrigger("Picked up");

				collectableController.OnCollectablePicked();
				collectAudioPlayer.Play();
			}
		}
	}
}
