/*
 * Damps any rigidbody that enters the trigger during play. Each entry starts a coroutine that, on
 * every physics step, scales velocity and angular velocity by attenuationPercentage while the body
 * still touches the collider. Play entry enables the collider, and the solution and create states
 * disable it.
 */
using UnityEngine;
using System.Collections;

public class SlowdownPanelScript : MonoBehaviour {

	[Range(0, 1)]
	public float attenuationPercentage = 0.95f;

	private bool isInPlayMode;
	private GameController gameController;
	private Collider2D effectCollider;

	void Start()
	{
		isInPlayMode = false;

		gameController = GetComponentInParent<GameController>();
		gameController.OnPlayStateEntered += enteredPlayMode;
		gameController.OnSolutionStateEntered += exitedPlayMode;
		gameController.OnCreateStateEntered += exitedPlayMode;

		effectCollider = GetComponent<Collider2D>();
	}

	void OnDestroy()
	{
		gameController.OnPlayStateEntered -= enteredPlayMode;
		gameController.OnSolutionStateEntered -= exitedPlayMode;
		gameController.OnCreateStateEntered -= exitedPlayMode;
	}

	void enteredPlayMode()
	{
		isInPlayMode = true;
		effectCollider.enabled = true;
	}

	void exitedPlayMode()
	{
		isInPlayMode = false;
		effectCollider.enabled = false;
	}

	void OnTriggerEnter2D( Collider2D colliderObject )
	{
		if( !isInPlayMode )
		{
			return;
		}

		if( colliderObject.attachedRigidbody != null )
		{
			// Each entering collider starts its own coroutine. A body entering with two colliders
			// is scaled twice per step, for example 0.95² ≈ 0.90.
			StartCoroutine( slowdownEffectRoutine( colliderObject.attachedRigidbody ) );
		}
	}

	IEnumerator slowdownEffectRoutine( Rigidbody2D affectedRigidbody )
	{
		// Checked at body level, so the loop ends only when none of the body's colliders touch the
		// panel.
		while( affectedRigidbody.IsTouching( effectCollider ) )
		{
			//Apply slowdown
			affectedRigidbody.velocity *= attenuationPercentage;
			affectedRigidbody.angularVelocity *= attenuationPercentage;

			yield return new WaitForFixedUpdate();
		}
	}

}
