/*
 * Boost panel. During play, on each physics step a PlayerWorld-layer body inside the trigger gets
 * a force against gravity, an impulse along the panel's right direction and, when barely spinning,
 * a torque impulse chosen by which side of the boost line it sits on. collisionCounter counts the
 * colliders inside: the first entry starts the boost lights and the looping power-on sound, and
 * the last exit switches to idle lights and the power-off sound. The component disables itself
 * outside play. Trigger messages still reach a disabled behaviour, so each handler checks enabled.
 */
using UnityEngine;

public class SpeedPanelScript : MonoBehaviour {

	public float speedBoost = 10;

	[Header("Rotation effect")]
	public float fakeTorque = 2.0f;
	public float fakeTorqueThreshold = 1.5f;
	public float fakeTorqueDeadzone = 2.0f;

	[Header("Audio effects")]
	public AudioClip powerOnClip;
	public AudioClip powerOffClip;

	private GameController gameController;

	private Animator lightsAnimator;
	private AudioSource soundFXPlayer;

	private Vector3 desiredVelocityV3;
	private Vector2 desiredVelocityV2;
	private int collisionCounter;

	void Start()
	{
		gameController = GetComponentInParent<GameController>();
		lightsAnimator = GetComponentInChildren<Animator>();
		soundFXPlayer = GetComponent<AudioSource>();

		configureInitialProperties();

		gameController.OnPlayStateEntered += OnPlayStateEntered;
		gameController.OnSolutionStateEntered += resetForSandboxMode;
		gameController.OnCreateStateEntered += resetForSandboxMode;
	}

	void OnDestroy()
	{
		gameController.OnPlayStateEntered -= OnPlayStateEntered;
		gameController.OnSolutionStateEntered -= resetForSandboxMode;
		gameController.OnCreateStateEntered -= resetForSandboxMode;
	}

	void configureInitialProperties()
	{
		// Starts disabled, so no boost applies until play begins.
		this.enabled = false;
		collisionCounter = 0;
	}

	void OnPlayStateEntered()
	{
		// The direction is reversed for a mirrored panel. With speedBoost 10, right (1, 0) and x
		// scale -1, the result is (-10, 0).
		desiredVelocityV3 = speedBoost * transform.right * Mathf.Sign( transform.localScale.x );
		desiredVelocityV2 = (Vector2) desiredVelocityV3;

		TurnOnLights();

		this.enabled = true;
	}

	void resetForSandboxMode()
	{
		soundFXPlayer.loop = false;
		soundFXPlayer.Stop();

		TurnOffLights();
		
		this.enabled = false;
		collisionCounter = 0;
	}

	void TurnOnLights()
	{
		lightsAnimator.SetTrigger( "lightsIdle" );
	}

	void TurnOffLights()
	{
		lightsAnimator.ResetTrigger( "lightsIdle" );
		lightsAnimator.ResetTrigger( "lightsBoost" );
		lightsAnimator.SetTrigger( "lightsReset" );
	}

	void OnTriggerEnter2D( Collider2D otherCollider )
	{
		if( !this.enabled )
		{
			return;
		}

		if( otherCollider.gameObject.layer == LayerMask.NameToLayer( "PlayerWorld" ) )
		{
			// Counts each collider, so a body with several colliders keeps the boost lights on
			// until all of them have left.
			if( collisionCounter == 0 )
			{
				lightsAnimator.SetTrigger( "lightsBoost" );
				playPowerOnAudioClip();
			}
			collisionCounter++;
		}
	}

	void OnTriggerStay2D( Collider2D otherCollider )
	{
		if( !this.enabled )
		{
			return;
		}

		if( otherCollider.gameObject.layer == LayerMask.NameToLayer( "PlayerWorld" ) )
		{
			otherCollider.attachedRigidbody.AddForce( -Physics2D.gravity, ForceMode2D.Force );
			// Applied on every stay step, so the body's velocity grows by desiredVelocityV2
			// divided by its mass each step.
			otherCollider.attachedRigidbody.AddForce( desiredVelocityV2, ForceMode2D.Impulse );

			if( Mathf.Abs( otherCollider.attachedRigidbody.angularVelocity ) <= fakeTorqueThreshold )
			{
				Vector3 rbPos = (Vector3) otherCollider.attachedRigidbody.position;
				Vector3 diff = transform.position - rbPos;
				// The sign of the z component shows which side of the boost line the body is on.
				// For a panel at the origin, a body at (0, -1) and a direction of (10, 0), the
				// value is -10. Its magnitude scales with speedBoost, so a deadzone of 2 at boost
				// 10 means a 0.2 offset.
				float cross = Vector3.Cross( diff, desiredVelocityV3 ).z;
				float torqueDir = ( Mathf.Abs( cross ) <= fakeTorqueDeadzone ) ? 0 : Mathf.Sign( cross );
				otherCollider.attachedRigidbody.AddTorque( torqueDir * fakeTorque, ForceMode2D.Impulse );
			}
		}
	}

	void OnTriggerExit2D( Collider2D otherCollider )
	{
		if( !this.enabled )
		{
			return;
		}

		if( otherCollider.gameObject.layer == LayerMask.NameToLayer( "PlayerWorld" ) )
		{
			collisionCounter--;
			if( collisionCounter == 0 )
			{
				lightsAnimator.SetTrigger( "lightsIdle" );
				playPowerOffAudioClip();
			}
		}
	}

	void playPowerOnAudioClip()
	{
		soundFXPlayer.Stop();
		soundFXPlayer.loop = true;
		soundFXPlayer.clip = powerOnClip;
		soundFXPlayer.Play();
	}

	void playPowerOffAudioClip()
	{
		soundFXPlayer.Stop();
		soundFXPlayer.loop = false;
		soundFXPlayer.clip = powerOffClip;
		soundFXPlayer.Play() ;
	}
}
