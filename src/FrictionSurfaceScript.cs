/*
 * Slows balls that touch a surface during play. A trigger entry by a solid collider tagged
 * BallElementTag starts a coroutine. On each physics step while contact lasts, the coroutine
 * scales velocity and angular velocity, puts a stopped body to sleep and plays friction clips one
 * after another. It sets the ball's IsTouchingFrictionSurface flag, which zeroes its gravity
 * scale, then clears the flag and wakes the body when contact ends.
 */
using UnityEngine;
using System.Collections;

public class FrictionSurfaceScript : MonoBehaviour {

	static string frictionAffectedTag = "BallElementTag";

	public Collider2D frictionSurfaceCollider;

	[Range(0, 1)]
	public float attenuationPercentage = 0.95f;

	[Header("Friction Audio")]
	public float sqrSpeedThresholdForLoop = 0.01f;
	public AudioClip[] frictionSamples;

	private GameController gameController;
	private AudioSource audioPlayer;
	private uint frictionSampleIndex = 0;
	private bool isInPlayMode;

	void Start()
	{
		gameController = GetComponentInParent<GameController>();
		audioPlayer = GetComponent<AudioSource>();

		configureInitialProperties();

		gameController.OnPlayStateEntered += enteredPlayMode;
		gameController.OnSolutionStateEntered += resetForSandboxMode;
		gameController.OnCreateStateEntered += resetForSandboxMode;
	}

	void OnDestroy()
	{
		gameController.OnPlayStateEntered -= enteredPlayMode;
		gameController.OnSolutionStateEntered -= resetForSandboxMode;
		gameController.OnCreateStateEntered -= resetForSandboxMode;
	}

	void configureInitialProperties()
	{
		isInPlayMode = false;
		frictionSurfaceCollider.enabled = false;
	}


	void enteredPlayMode()
	{
		isInPlayMode = true;
		frictionSurfaceCollider.enabled = true;
	}

	void resetForSandboxMode()
	{
		isInPlayMode = false;
		frictionSurfaceCollider.enabled = false;
	}

	void OnTriggerEnter2D( Collider2D colliderObject )
	{
		if( !isInPlayMode )
		{
			return;
		}

		// Trigger colliders are skipped, so only the ball's solid collider starts the effect.
		if( !colliderObject.isTrigger && colliderObject.CompareTag( frictionAffectedTag ) )
		{
			StartCoroutine( frictionEffectRoutine( frictionSurfaceCollider, colliderObject ) );
		}
	}

	IEnumerator frictionEffectRoutine( Collider2D frictionSurface, Collider2D affectedObject )
	{
		Rigidbody2D affectedRigidbody = affectedObject.attachedRigidbody;

		ObjectPhysicalPropertiesController physicalPropertiesController = affectedObject.GetComponent<ObjectPhysicalPropertiesController>();
		physicalPropertiesController.IsTouchingFrictionSurface = true;

		// Holds the seconds left of the last clip, so that clips do not overlap. It is reduced by
		// fixedDeltaTime after each step.
		float audioSampleTimeCounter = 0.0f;
		while( affectedObject.IsTouching( frictionSurface ))
		{
			//Apply friction
			affectedRigidbody.velocity *= attenuationPercentage;
			affectedRigidbody.angularVelocity *= attenuationPercentage;

			if( !affectedRigidbody.IsSleeping() )
			{
				//Wait until velocity has stopped
				if( affectedRigidbody.velocity == Vector2.zero )
				{
					affectedRigidbody.Sleep();
				}
				//Or if ball has enough speed, play audio
				else if( affectedRigidbody.velocity.sqrMagnitude > sqrSpeedThresholdForLoop && audioSampleTimeCounter <= 0.0f )
				{
					audioSampleTimeCounter = playFrictionSample();
				}
			}
				
			yield return new WaitForFixedUpdate();

			//Update audio timer
			if( audioSampleTimeCounter > 0.0f )
			{
				audioSampleTimeCounter -= Time.fixedDeltaTime;
			}
		}

		// Clearing the flag restores the gravity scale through UpdateGravityScale.
		physicalPropertiesController.IsTouchingFrictionSurface = false;

		//Ensure that object wakes up even if it collides with surface directly without velocity
		affectedRigidbody.WakeUp();
	}

	float playFrictionSample()
	{
		AudioClip frictionSample = frictionSamples[frictionSampleIndex];
		audioPlayer.pitch = 1;
		audioPlayer.PlayOneShot( frictionSample );

		// Cycles through the clips: with three clips the index goes 0, 1, 2, 0. The clip length in
		// seconds is returned as the cooldown.
		frictionSampleIndex = ( frictionSampleIndex + 1 ) % ( (uint) frictionSamples.Length );
		return frictionSample.length;
	}

}
