/*
 * Drives a hinged door by setting the direction of a HingeJoint2D motor from an on/off state. The
 * door adds ToggleDoor to the static event that RockButtonScript raises, so any button press or
 * totem call flips every registered door. GameController events switch between play and the
 * sandbox states. Entering play releases the movable rigidbody and saves its pose; the sandbox
 * states restore that pose and reset the motor to the initial activation. A coroutine samples the
 * joint's limit state on each physics step, so that it can play the stop sound and end the
 * particles when a limit is reached.
 */
using UnityEngine;
using System.Collections;

public class DoorRotationalObjectScript : MonoBehaviour {

	public bool initiallyActivated;
	public Animator doorSymbolAnimator;
	public SpriteRenderer doorSprite;
	public ParticleSystem doorMovementPS;
	public Rigidbody2D doorMovable;

	[Header("Audio clips")]
	public AudioClip doorMovementClip;
	public AudioClip doorStopClip;
	public AudioSource soundFXPlayer;

	private bool doorActivated;
	private bool doorFlipped;

	/// <summary>
	/// Guards Start, because flipButtonPressed can run it before Unity does. A second run would
	/// register ToggleDoor twice, so each press would toggle the door twice and leave it unchanged.
	/// </summary>
	private bool wasInitialized = false;

	private HingeJoint2D doorJoint;
	/// <summary>
	/// The motor speed read from the joint at startup, taken as the activated direction.
	/// changeDoorMotor multiplies it by +1 or -1, and a flip negates it.
	/// </summary>
	private float doorJointMotorSpeed;
	private Coroutine doorFinishCoroutine;
	private Vector3 doorInitialPosition;
	private Vector3 doorInitialRotation;

	private GameController gameController;

	void Start()
	{
		if( wasInitialized )
		{
			return;
		}

		gameController = GetComponentInParent<GameController>();

		doorJoint = GetComponentInChildren<HingeJoint2D>();
		configureInitialProperties();

		gameController.OnPlayStateEntered += onPlayModeStarted;
		gameController.OnSolutionStateEntered += resetForSandboxMode;
		gameController.OnCreateStateEntered += resetForSandboxMode;

		wasInitialized = true;
	}

	void OnDestroy()
	{
		RockButtonScript.unregisterDoor( ToggleDoor );

		gameController.OnPlayStateEntered -= onPlayModeStarted;
		gameController.OnSolutionStateEntered -= resetForSandboxMode;
		gameController.OnCreateStateEntered -= resetForSandboxMode;
	}

	//Method for Flip Button
	void flipButtonPressed()
	{
		if( !wasInitialized )
		{
			Start();
		}

		doorFlipped = !doorFlipped;
		// The stored speed and the joint's current motor are both negated, so later
		// changeDoorMotor calls stay mirrored. Stored 90 becomes -90, and changeDoorMotor(true)
		// then gives -90.
		doorJointMotorSpeed *= -1.0f;

		//Flip sprite
		Vector3 doorSpriteScale = doorSprite.transform.localScale;
		doorSpriteScale.x *= -1.0f;
		doorSprite.transform.localScale = doorSpriteScale;

		//Reverse movement
		JointMotor2D doorJointMotor = doorJoint.motor;
		doorJointMotor.motorSpeed *= -1.0f;

		//Revert limits
		JointAngleLimits2D doorJointLimits = doorJoint.limits;
		// Both limits are read from the unmodified joint before the assignment, so they mirror
		// around zero: min -30 and max 60 become min -60 and max 30.
		doorJointLimits.max = -doorJoint.limits.min;
		doorJointLimits.min = -doorJoint.limits.max;

		// JointMotor2D and JointAngleLimits2D are structs, so the edited copies take effect only
		// once they are assigned back.
		doorJoint.motor = doorJointMotor;
		doorJoint.limits = doorJointLimits;
	}

	void configureInitialProperties()
	{
		doorSymbolAnimator.SetBool( "activatedAtStart", initiallyActivated );

		// Reads the configured speed before changeDoorMotor overwrites the motor. With
		// initiallyActivated false, the motor becomes its negative.
		doorJointMotorSpeed = doorJoint.motor.motorSpeed;
		changeDoorMotor( initiallyActivated );

		RockButtonScript.registerDoor( ToggleDoor );
	}

	void resetForSandboxMode()
	{
		// Stop(false) stops only this particle system, not its children.
		doorMovementPS.Stop( false );
		doorSymbolAnimator.StopPlayback();
		doorSymbolAnimator.ResetTrigger( "doorDeactivate" );
		doorSymbolAnimator.ResetTrigger( "doorActivate" );
		doorSymbolAnimator.SetTrigger( "doorReset" );
		changeDoorMotor( initiallyActivated );
		// The pose is restored only if play mode made the body dynamic, which is when
		// onPlayModeStarted saved doorInitialPosition and doorInitialRotation.
		if( !doorMovable.isKinematic )
		{
			//Freeze rigidbody
			doorMovable.isKinematic = true;
			doorMovable.transform.localPosition = doorInitialPosition;
			doorMovable.transform.localEulerAngles = doorInitialRotation;
		}
	}

	void onPlayModeStarted()
	{
		doorActivated = initiallyActivated;
		// The pose is saved only while the body is kinematic, so entering play again without a
		// reset keeps the frozen layout pose rather than a moved one.
		if( doorMovable.isKinematic )
		{
			//Load rigidbody
			doorInitialPosition = doorMovable.transform.localPosition;
			doorInitialRotation = doorMovable.transform.localEulerAngles;
			doorMovable.isKinematic = false;
		}
	}

	public void ToggleDoor()
	{
		doorActivated = !doorActivated;
		changeDoorMotor( doorActivated );
		soundFXPlayer.PlayOneShot( doorMovementClip, 1.0f );

		// Only one watcher runs at a time. A toggle during movement reverses the motor, and the
		// running watcher waits for the next limit.
		if( doorFinishCoroutine == null )
		{
			doorFinishCoroutine = StartCoroutine( waitForDoorJointToFinish() );
		}

		if( doorActivated )
		{
			doorSymbolAnimator.SetTrigger( "doorActivate" );
		}
		else
		{
			doorSymbolAnimator.SetTrigger( "doorDeactivate" );
		}
	}

	//Sets the door movement direction based on the activation state
	void changeDoorMotor( bool shouldActivate )
	{
		JointMotor2D doorJointMotor = doorJoint.motor;
		// With a stored speed of 90, activation gives 90 and deactivation gives -90.
		doorJointMotor.motorSpeed = doorJointMotorSpeed * ( shouldActivate ? 1.0f : -1.0f );
		doorJoint.motor = doorJointMotor;
	}

	IEnumerator waitForDoorJointToFinish()
	{
		// Both states start as the current state. If the door already rests at a limit, the loop
		// waits until it leaves (Inactive) and then reaches a limit again.
		JointLimitState2D jointState = doorJoint.limitState;
		JointLimitState2D previousJointState = doorJoint.limitState;

		doorMovementPS.Play( false );

		// Waits one physics step so the new motor speed acts before the first sample.
		yield return new WaitForFixedUpdate();

		// If the game leaves Play, the loop ends without the stop sound.
		while( gameController.GetCurrentState() == GameController.GameState.Play )
		{
			previousJointState = jointState;
			jointState = doorJoint.limitState;

			//Check if joint has reached limits
			if( previousJointState == JointLimitState2D.Inactive && jointState != JointLimitState2D.Inactive )
			{
				soundFXPlayer.PlayOneShot( doorStopClip );
				doorMovementPS.Stop( false );
				break;
			}

			yield return new WaitForFixedUpdate();
		}

		// Clearing the handle lets the next ToggleDoor start a fresh watcher.
		doorFinishCoroutine = null;
	}

}
