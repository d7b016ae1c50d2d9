/*
 * Plays a randomly pitched one-shot sound and emits one particle at the first contact point when a
 * 2D collision involving a rigidbody is fast enough. Start caches the AudioSource and orders the
 * pitch bounds; collisions then check squared relative speed against separate audio and particle
 * thresholds.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class OnCollisionFX : MonoBehaviour {

	[Header("Audio FX")]
	public AudioClip collisionSoundEffect;

	[Range(-3.0f, 3.0f)]
	public float minPitch = 0.8f;

	[Range(-3.0f, 3.0f)]
	public float maxPitch = 1.2f;

	[Range(0.0f, 1.0f)]
	public float volumeToUse = 1.0f;

	/// <summary>
	/// Compared against squared speed, so 5 corresponds to a speed of about 2.24.
	/// </summary>
	public float sqrSpeedAudioThreshold = 5;

	public ParticleSystem particleFX;
	public bool spawnsParticle = true;
	public bool waitForPreviousParticleToFinish = true;
	[Header("Particle FX")]
	public float sqrSpeedParticleThreshold = 1;

	private AudioSource myAudioSource;

	void Start()
	{
		myAudioSource = GetComponent<AudioSource>();

		// Gives Random.Range an ordered range, so bounds of 1.2 and 0.8 become 0.8 and 1.2.
		if( minPitch > maxPitch )
		{
			//Swap values
			float temp = minPitch;
			minPitch = maxPitch;
			maxPitch = temp;
		}
	}

	void OnCollisionEnter2D( Collision2D collisionObject  )
	{
		if( collisionObject.rigidbody != null )
		{
			//Check relative velocity
			float relativeSqrSpeed = collisionObject.relativeVelocity.sqrMagnitude;
			if( collisionSoundEffect != null && relativeSqrSpeed >= sqrSpeedAudioThreshold  )
			{
				//Restart clip from the beginning
				myAudioSource.pitch = Random.Range( minPitch, maxPitch );
				myAudioSource.PlayOneShot( collisionSoundEffect, volumeToUse );
			}

			//Play particle effect
			if( spawnsParticle && relativeSqrSpeed >= sqrSpeedParticleThreshold )
			{
				// With waiting enabled, a new particle is emitted only once the system has stopped
				// playing.
				if( !waitForPreviousParticleToFinish || !particleFX.isPlaying )
				{
					Vector3 ParticlePosition = collisionObject.contacts[ 0 ].point;
					// Contact points are 2D, so the depth is taken from this object.
					ParticlePosition.z = transform.position.z;
					particleFX.Emit( ParticlePosition, Vector3.zero, particleFX.startSize, particleFX.startLifetime, particleFX.startColor );
				}
			}
		}
	}

}
