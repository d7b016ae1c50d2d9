/*
 * Plays a hit animation when a PlayerWorld-layer body strikes the surface during play with an
 * approach speed at least speedThresholdForAnimation. The sandbox states clear the play flag and
 * reset the animator.
 */
using UnityEngine;

public class TrampolineSurfaceScript : MonoBehaviour {

	[Range(0.0f, float.MaxValue)]
	public float speedThresholdForAnimation = 0.01f;

	private GameController gameController;
	private Animator surfaceAnimator;
	private bool isInPlayMode;

	void Start()
	{
		gameController = GetComponentInParent<GameController>();
		surfaceAnimator = GetComponent<Animator>();

		configureInitialProperties();

		gameController.OnPlayStateEntered += onPlayModeStarted;
		gameController.OnSolutionStateEntered += resetForSandboxMode;
		gameController.OnCreateStateEntered += resetForSandboxMode;
	}

	void OnDestroy()
	{
		gameController.OnPlayStateEntered -= onPlayModeStarted;
		gameController.OnSolutionStateEntered -= resetForSandboxMode;
		gameController.OnCreateStateEntered -= resetForSandboxMode;
	}

	void configureInitialProperties()
	{
		isInPlayMode = false;
	}

	void resetForSandboxMode()
	{
		isInPlayMode = false;
		// Clears any pending hitSurface so that it cannot fire after the reset.
		surfaceAnimator.ResetTrigger( "hitSurface" );
		surfaceAnimator.SetTrigger( "resetSurface" );
	}

	void onPlayModeStarted()
	{
		isInPlayMode = true;
	}

	void OnCollisionEnter2D( Collision2D collisionObject )
	{
		if( !isInPlayMode )
		{
			return;
		}

		if( collisionObject.gameObject.layer == LayerMask.NameToLayer( "PlayerWorld" ) )
		{
			Vector2 surfaceNormal = - collisionObject.contacts[ 0 ].normal;
			Vector2 ballVelocity = collisionObject.rigidbody.velocity;

			// Projects the body's velocity onto the reversed first contact normal. Velocity (1,
			// -4) with surfaceNormal (0, -1) gives 4, which passes 0.01.
			float speedTowardsSurface = Vector2.Dot( ballVelocity, surfaceNormal );
			if( speedTowardsSurface >= speedThresholdForAnimation )
			{
				surfaceAnimator.SetTrigger( "hitSurface" );
			}
		}
	}

}
