using UnityEngine;
using System.Collections;


/// <summary>
/// Bomb script - Bombs are props which, when destroyed, destroy all surrounding items. 
/// They can also be layered with other objects which elicit physical reactions. These objects are selected through a layer mask.
/// The explosion works by applying a force to all surrounding objects, with one force value for when the objects are inside the inner explosion range, 
/// and another force value for a small-sized burst outside the inner explosion range.
/// The bombs are also sensitive to other objects hitting them when moving fast. Small impulses will not activate them, and they work as normal solid obstacles both before and after exploding.
/// </summary>
public class BombScript : MonoBehaviour {
	[HeaderAttribute("Other parameters")]
	public Collider2D bombCollider;
	public LayerMask affectsCollisionLayer;
	private bool canBeActivated, hasExploded;

	[HeaderAttribute("Inner Explosion")]
	public float explosionInnerRadius = 2.3f;
	public float explosionInnerImpulse = 350f;

	[HeaderAttribute("Outer Explosion")]
	public float explosionOuterRadius = 5.0f;
	public float explosionOuterImpulse = 40f;
	public float selfDestructImpactSpeed = 5f;

	[HideInInspector]
	public Color bombDangerTint = Color.white;

	[HeaderAttribute("Audio clips")]
	public AudioClip explosionSample;
	public AudioClip dangerSample;
	public float soundPitchVariation=.1f;

	private string instantActivationName = "PlayerBall";

	private GameController gameController;

	private static bool temporaryRootAssigned = false;
	private static Transform temporaryElementsRoot;

	private Rigidbody2D bombRigidbody;
	private SpriteRenderer bombRenderer;
	private Animator bombAnimator, bombExplosionAnimator;
	private AudioSource audioSource;
	private ObjectPhysicalPropertiesController objectPhysicalController;
	private Coroutine speedTintCoroutine;

	private RaycastHit2D[] nonAlloc_objectObstruction = new RaycastHit2D[2];


	void Start ()
	{
		gameController = GetComponentInParent<GameController>();
		
		bombRigidbody = GetComponent<Rigidbody2D>();
		bombRenderer = GetComponent<SpriteRenderer>();
		bombAnimator = GetComponent<Animator>();
		bombExplosionAnimator = GetComponentsInChildren<Animator>()[1];
		audioSource = GetComponent<AudioSource>();
		objectPhysicalController = GetComponent<ObjectPhysicalPropertiesController>();
		
		if (!temporaryRootAssigned){
			temporaryElementsRoot = GameObject.Find("Auxiliar graphics root").transform;
			temporaryRootAssigned = true;
		}

		configureInitialProperties();

		gameController.OnPlayStateEntered += OnPlayModeStarted;
		gameController.OnPlayStateExited += OnPlayModeExited;
		gameController.OnSolutionStateEntered += resetForSandboxMode;
		gameController.OnCreateStateEntered += resetForSandboxMode;
	}


	void OnDestroy ()
	{
		gameController.OnPlayStateEntered -= OnPlayModeStarted;
		gameController.OnPlayStateExited -= OnPlayModeExited;
		gameController.OnSolutionStateEntered -= resetForSandboxMode;
		gameController.OnCreateStateEntered -= resetForSandboxMode;
	}
	

	/// <summary>
	/// Configures the properties this object has when it is initialized, in either Runtime, Create or Test modes.
	/// </summary>
	void configureInitialProperties ()
	{
		canBeActivated = false;
		hasExploded = false;
	}

	
	void OnPlayModeStarted ()
	{
		canBeActivated = true;
		speedTintCoroutine = StartCoroutine(SpeedTintUpdate());
	}


	void OnPlayModeExited ()
	{
		audioSource.loop = false;
	}
	
	
	void resetForSandboxMode ()
	{
		if (speedTintCoroutine != null)
			StopCoroutine(speedTintCoroutine);
		
		canBeActivated = false;
		hasExploded = false;
		bombCollider.enabled = true;
			
		bombAnimator.StopPlayback();
		bombAnimator.ResetTrigger("activateBomb");
		bombAnimator.ResetTrigger("dangerBomb");
		bombAnimator.ResetTrigger("safeBomb");
		bombAnimator.SetTrigger("resetBomb");
		bombExplosionAnimator.ResetTrigger("playExplosion");
		
		bombRenderer.color = Color.white;
	}


	IEnumerator SpeedTintUpdate ()
	{
		bool bombActivated = false;
		PortalEffectScript portalScript = GetComponent<PortalEffectScript>();

		while (true){ // Change bomb tint according to its speed
			if (hasExploded)
				break;
			
			if (!bombActivated){
				if (bombRigidbody.velocity.magnitude >= selfDestructImpactSpeed){
					audioSource.pitch = 0.9f;
					audioSource.loop = true;
					audioSource.clip = dangerSample;
					audioSource.Play();
					
					bombActivated = true;
					bombAnimator.SetTrigger("dangerBomb");
				}
			}else if (bombRigidbody.velocity.magnitude < selfDestructImpactSpeed) {
				audioSource.loop = false;
				bombActivated = false;
				bombAnimator.SetTrigger("safeBomb");
			}
			
			if (!portalScript.isTravelling){ // This code is not the best.
				Color alphaDangerTint = bombDangerTint;
				alphaDangerTint.a = bombRenderer.color.a;
				bombRenderer.color = alphaDangerTint;
			}else{
				portalScript.fadeReferenceColor = bombDangerTint;
			}
			
			yield return new WaitForFixedUpdate();
		}
	}
	
	
	void OnCollisionEnter2D (Collision2D collisionObject)
	{
		if (!canBeActivated || hasExploded)
			return;
		
		// Instant activation.
		if (collisionObject.gameObject.name.StartsWith(instantActivationName)){
			explode();
		}else{ // If the bomb can roll along with no problem, don't explode!
			PhysicsMaterial2D collisionMaterial = collisionObject.collider.sharedMaterial;
			bool isBouncer = (collisionMaterial != null && collisionMaterial.bounciness > 0.9f && collisionMaterial.bounciness < 1f);
			if (!isBouncer){
				if (collisionObject.relativeVelocity.magnitude >= selfDestructImpactSpeed){
					explode();
				}
			}
		}
	}


	void explode ()
	{
		if (hasExploded)
			return;
		
		hasExploded = true;
		objectPhysicalController.IsObjectDestroyed = true;

		bombExplosionAnimator.transform.parent = temporaryElementsRoot;
		bombExplosionAnimator.transform.position = this.transform.position;
		
		bombAnimator.SetTrigger("activateBomb");
		bombExplosionAnimator.SetTrigger("playExplosion");
		
		applyExplosionImpact();
		
		audioSource.pitch = 1f + Random.Range(-soundPitchVariation, soundPitchVariation);;
		audioSource.loop = false;
		audioSource.PlayOneShot(explosionSample);
		
		bombRigidbody.velocity = Vector2.zero;
		bombRigidbody.isKinematic = true;
		bombCollider.enabled = false;
	}
	
	
	void applyExplosionImpact ()
	{
		Collider2D[] surroundingObjects = Physics2D.OverlapCircleAll(this.transform.position, explosionOuterRadius, affectsCollisionLayer);
		
		for (int i = 0, l = surroundingObjects.Length; /* cache length */ i < l; i++){ // don't want to use a foreach because this can be optimized
			Collider2D surroundingObject = surroundingObjects[i];
			if (surroundingObject.gameObject == this.gameObject)
				continue;
			
			RaycastHit2D objectSight = linecastTowardsObject(surroundingObject);
			if (objectSight.collider != surroundingObject) // Continue if the line of sight of the bomb to the object is being blocked by another object (or itself)
				continue;
			
			if (surroundingObject.attachedRigidbody != null){ // Appy the impulse
				Vector2 impactVector = getImpactVector(objectSight);
				surroundingObject.attachedRigidbody.AddForce(impactVector, ForceMode2D.Impulse);
			}

			surroundingObject.SendMessage("BombExploded", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	
	RaycastHit2D linecastTowardsObject (Collider2D hitObject)
	{
		Physics2D.LinecastNonAlloc(this.transform.position, hitObject.transform.position, nonAlloc_objectObstruction, affectsCollisionLayer);
		return nonAlloc_objectObstruction[1];
	}
	

	Vector2 getImpactVector (RaycastHit2D hitObject)
	{
		Vector2 explosionCenter = (Vector2)this.transform.position;
		Vector2 hitPoint = hitObject.collider.bounds.ClosestPoint(explosionCenter); // The closest vertex in the object that is being hit.
		float hitDistance = Vector2.Distance(this.transform.position, hitPoint);

		if (hitDistance <= explosionInnerRadius) // Return an higher impulse if object is inside inner explosion.
			return -hitObject.normal * explosionInnerImpulse;
		
		float distanceImpactFactor = (1f - (hitDistance - explosionInnerRadius) / (explosionOuterRadius-explosionInnerRadius));
		return -hitObject.normal * (explosionOuterImpulse * distanceImpactFactor);
	}


	void BombExploded ()
	{
		explode();
	}
}
