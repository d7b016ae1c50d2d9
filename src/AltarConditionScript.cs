using UnityEngine;
using System.Collections;


/// <summary>
/// Altar condition script - Its created by a goal controller, when something touches the collider (via OnTriggerStay2D), we see if it satisfies the condition.
/// If it does, we begin raising the altar. While its raising, there's a 'loading' animation going on. 
/// When the elevator completes its journey, we call the goal controller so it can mark this as an achieved objective.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class AltarConditionScript : MonoBehaviour
{
	[HeaderAttribute("Sound FX")]
	public AudioClip activationFinishedClip;
	public AudioClip activationSuccessClip;

	[HeaderAttribute("Animation parameters")]
	public SliderJoint2D altarJoint;
	public AnimationCurve altarJointAnimation;
	public Rigidbody2D movingAltar;

	[HeaderAttribute("Animation particles")]
	public ParticleSystem movingAltarPS;
	public Vector3 particleSystemOffsets;

	public float speedThreshold = 0.001f;

	public float delayBetweenEmissionsMax = 0.2f;
	public float delayBetweenEmissionsMin = 0.15f;

	private string activationName = "PlayerBall";

	private bool altarActivated;
	private bool isInPlayMode;

	private BoxCollider2D altarTrigger;
	private AudioSource audioPlayer;
	private Coroutine notifyGoalControllerCoroutine;
	
	private GameController gameController;
	private GoalController goalController;


	void Start ()
	{
		altarTrigger = GetComponent<BoxCollider2D>();
		audioPlayer = GetComponentInParent<AudioSource>();

		configureInitialProperties();

		gameController = GetComponentInParent<GameController>();
		gameController.OnPlayStateEntered += enteredPlayMode;
		gameController.OnCreateStateEntered += resetForSandboxMode;
		gameController.OnSolutionStateEntered += resetForSandboxMode;

		goalController = GetComponentInParent<GoalController>();
		goalController.AddObjective();
	}

	
	void OnDestroy ()
	{
		goalController.RemoveObjective();
		gameController.OnPlayStateEntered -= enteredPlayMode;
		gameController.OnCreateStateEntered -= resetForSandboxMode;
		gameController.OnSolutionStateEntered -= resetForSandboxMode;
	}


	/// <summary>
	/// Configures the properties this object has when it is initialized, in either Runtime, Create or Test modes.
	/// </summary>
	void configureInitialProperties ()
	{
		speedThreshold = Mathf.Max(float.Epsilon, speedThreshold); // To avoid division by 0.

		altarTrigger.enabled = false;
		altarActivated = false;
	}


	void enteredPlayMode ()
	{
		altarTrigger.enabled = true;
		isInPlayMode = true;
	}


	void resetForSandboxMode ()
	{
		isInPlayMode = false;
		altarActivated = false;
		altarTrigger.enabled = false;

		movingAltar.isKinematic = true;
		movingAltar.transform.localPosition = new Vector3(0, -altarJoint.anchor.y, 0); // no idea why y needs to be negative :|

		cancelSignalReachedObjective();
	}
	
	
	void OnTriggerStay2D (Collider2D otherCollider)
	{
		if (altarActivated)
			return;
   
		if (otherCollider.name.StartsWith(activationName) && Mathf.Abs(otherCollider.attachedRigidbody.velocity.x) < speedThreshold){
			if (otherCollider.attachedRigidbody.velocity.y <= 0){
				altarActivated = true;
				
				movingAltar.isKinematic = false;
				notifyGoalControllerCoroutine = StartCoroutine(signalReachedObjective());
			}
		}
	}


	IEnumerator signalReachedObjective ()
	{
		audioPlayer.pitch = 1f;
		float playLoopingSamplesTime = 0.8f;
		
		float altarJointAnimationTime = 0f;
		float emitParticleTime = 0;

		while (altarJoint.limitState != JointLimitState2D.UpperLimit){ // Playing the loading up animation
			if (!isInPlayMode)
				yield break;

			if(!audioPlayer.isPlaying && playLoopingSamplesTime > 0)
				audioPlayer.Play();

			yield return new WaitForFixedUpdate();
			playLoopingSamplesTime -= Time.fixedDeltaTime;

			emitParticleTime -= Time.fixedDeltaTime;

			altarJointAnimationTime += Time.fixedDeltaTime;

			if(emitParticleTime <= 0)
			{
				emitParticleTime = Random.Range(delayBetweenEmissionsMin, delayBetweenEmissionsMax);
				EmitMovementParticle();
			}

			JointMotor2D animatedMotor = altarJoint.motor;
			animatedMotor.motorSpeed = altarJointAnimation.Evaluate(altarJointAnimationTime);

			altarJoint.motor = animatedMotor;
		}

		audioPlayer.PlayOneShot(activationFinishedClip);

		yield return new WaitForSeconds(0.20f);
		if (!isInPlayMode)
			yield break;

		
		audioPlayer.PlayOneShot(activationSuccessClip);

		yield return new WaitForSeconds(0.80f);
		if (!isInPlayMode)
			yield break;

		goalController.ObjectiveReached();
	}


	void cancelSignalReachedObjective ()
	{
		if (notifyGoalControllerCoroutine != null){
			StopCoroutine(notifyGoalControllerCoroutine);
			notifyGoalControllerCoroutine = null;
		}
	}

	
	void EmitMovementParticle ()
	{
		Vector3 rightOffset = particleSystemOffsets;
		rightOffset.x = -rightOffset.x;
		Vector3 leftOffset = particleSystemOffsets;
		
		movingAltarPS.Emit(this.transform.position + rightOffset,
		                   Vector3.zero, // velocity
		                   movingAltarPS.startSize,
		                   movingAltarPS.startLifetime,
		                   movingAltarPS.startColor);
		

		movingAltarPS.Emit(this.transform.position + leftOffset,
		                   Vector3.zero, // velocity
		                   movingAltarPS.startSize,
		                   movingAltarPS.startLifetime,
		                   movingAltarPS.startColor);
	}
}
