using UnityEngine;
using System.Collections;

public class DoorObjectScript : MonoBehaviour {

	public bool 				initiallyActivated;				// Flag value to set the door's activation value when entering Play Mode.
	public Animator 			doorSymbolAnimator;				// Reference to the animator controller for the door's symbol.
	public ParticleSystem 		doorMovementPS;					// Reference to the particle system sprite (that is used as an Editor PS) when the door moves.
	public Rigidbody2D 			doorMovable;					// Reference to the rigidbody element that will move the door when activating.

	[Header ("Audio clips")]
	public AudioClip 			doorMovementClip;				// The sound clip of the door moving when activated upon the board's play mode.
	public AudioClip 			doorStopClip;					// The sound clip of the door metalling when the door reaches its target destinated.
	public AudioSource 			soundFXPlayer;					// The audio source component that will play back the sounds.

	private bool 				doorActivated;					// Current flag value to know if the door is under activated effect or not.
	private SliderJoint2D 		doorJoint;						// Reference to the joint that is binding two separate positions for the door's open and close key points.
	private float 				doorJointMotorSpeed;			// Original value (set inside Editor by the designer) for the joint's motor speed variable.
	private Coroutine 			doorFinishCoroutine;			// A reference point to the coroutine that waits for the door to finish moving.
	private Vector3 			doorInitialPosition;			// A vector for the initial RELATIVE position within the local board.
	private Vector3 			doorInitialRotation;			// A vector for the initial RELATIVE rotation within the local board.
	private GameController 		gameController; 				// Reference to the game's automated controller class.

	// Use this for initialization and reference getting.
	void Start () {
		gameController = GetComponentInParent<GameController> ();
		doorJoint = GetComponentInChildren<SliderJoint2D> ();

		configureInitialProperties ();

		gameController.OnPlayStateEntered += onPlayModeStarted;
		gameController.OnSolutionStateEntered += resetForSandboxMode;
		gameController.OnCreateStateEntered += resetForSandboxMode;
	}

	// Unregister from the delegates if the object was destroyed (returning to the main menu).
	void OnDestroy () {
		RockButtonScript.unregisterDoor (ToggleDoor);

		gameController.OnPlayStateEntered -= onPlayModeStarted;
		gameController.OnSolutionStateEntered -= resetForSandboxMode;
		gameController.OnCreateStateEntered -= resetForSandboxMode;
	}

	// Function that will configure the initial properties of the door.
	private void configureInitialProperties () {
		doorSymbolAnimator.SetBool ("activatedAtStart", initiallyActivated);
		doorJointMotorSpeed = doorJoint.motor.motorSpeed;
		changeDoorMotor (initiallyActivated);

		RockButtonScript.registerDoor (ToggleDoor);
	}

	// Function that will restore the door per sandbox mode.
	private void resetForSandboxMode () {
		doorMovementPS.Stop (false);

		doorSymbolAnimator.StopPlayback ();
		doorSymbolAnimator.ResetTrigger ("doorDeactivate");
		doorSymbolAnimator.ResetTrigger ("doorActivate");
		doorSymbolAnimator.SetTrigger ("doorReset");

		changeDoorMotor (initiallyActivated);

		if (!doorMovable.isKinematic) {
			doorMovable.isKinematic = true;
			doorMovable.transform.localPosition = doorInitialPosition;
			doorMovable.transform.localEulerAngles = doorInitialRotation;
		}
	}

	// Function that will prepare the door's pieces for the start of Play Mode.
	private void onPlayModeStarted () {
		doorActivated = initiallyActivated;

		if (doorMovable.isKinematic) {
			doorInitialPosition = doorMovable.transform.localPosition;
			doorInitialRotation = doorMovable.transform.localEulerAngles;
			doorMovable.isKinematic = false;
		}
	}

	// ToggleDoor function will be called by the button object when the marble steps on it, allowing the designer to change the initial state of the door.
	public void ToggleDoor () {
		doorActivated = !doorActivated;
		changeDoorMotor (doorActivated);

		soundFXPlayer.PlayOneShot (doorMovementClip, 1.0f);

		if (doorFinishCoroutine == null) {
			doorFinishCoroutine = StartCoroutine (waitForDoorJointToFinish ());
		}

		if (doorActivated) {
			doorSymbolAnimator.SetTrigger ("doorActivate");
		} else {
			doorSymbolAnimator.SetTrigger ("doorDeactivate");
		}
	}

	// Function to change the motor's direction and params from the door's joint object.
	private void changeDoorMotor (bool doorActivated) {
		JointMotor2D jointMotor = doorJoint.motor;
		jointMotor.motorSpeed = doorJointMotorSpeed * (doorActivated ? 1.0f : -1.0f);
		doorJoint.motor = jointMotor;
	}

	// Function used to coroutine the wait for the door joint to finish its course, so both sound effect and particles are synced up.
	private IEnumerator waitForDoorJointToFinish () {
		JointLimitState2D jointState = doorJoint.limitState;
		JointLimitState2D previousJointState = doorJoint.limitState;

		doorMovementPS.Play (false);

		yield return new WaitForFixedUpdate ();
		do {
			if (gameController.GetCurrentState () != GameController.GameState.Play) {
				break;
			}

			previousJointState = jointState;
			jointState = doorJoint.limitState;
			if (previousJointState == JointLimitState2D.Inactive && jointState != JointLimitState2D.Inactive) {
				soundFXPlayer.PlayOneShot (doorStopClip);
				doorMovementPS.Stop (false);
				break;
			}

			yield return new WaitForFixedUpdate ();
		} while(true);

		doorFinishCoroutine = null;
	}
}
