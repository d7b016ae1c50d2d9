/*
 * Keeps the physics flags of one object and freezes or releases its Rigidbody2D as GameController
 * changes state. The gravity scale comes from two flags through UpdateGravityScale, and friction
 * contact takes priority over gravity shift. Entering play saves the pose and makes the body
 * dynamic. Entering a sandbox state clears the cannon, portal and destroyed flags, restores the
 * saved pose and makes the body kinematic.
 */
using UnityEngine;

public class ObjectPhysicalPropertiesController : MonoBehaviour {

	//frozen states
	private Vector3? objectPosition;
	private Quaternion? objectRotation;

	[SerializeField]
	private Rigidbody2D objectRigidbody;
	public float InitialGravityScale { get; private set; }

	//Friction logic
	private bool m_bTouchingFrictionSurface;
	public bool IsTouchingFrictionSurface {
		get{ return m_bTouchingFrictionSurface; }
		set{
			m_bTouchingFrictionSurface = value;
			UpdateGravityScale();
		}
	}

	//Gravity shift logic
	private bool m_bGravityShiftActive;
	public bool GravityShiftActive {
		get { return m_bGravityShiftActive; }
		set{
			m_bGravityShiftActive = value;
			UpdateGravityScale();
		}
	}


	//As a separate boolean to make the logic clearers
	public bool IsCannonActive { get; set; }
	public bool IsPortalActive { get; set; }

	/// <summary>
	/// Both use the same rule: not destroyed, and neither a cannon nor a portal active.
	/// </summary>
	public bool CanActivateCannon{ get{ return !IsObjectDestroyed && !IsCannonActive && !IsPortalActive; } }
	public bool CanActivatePortal{ get{ return !IsObjectDestroyed && !IsCannonActive && !IsPortalActive; } }


	public bool IsObjectDestroyed { get; set; }

	///////
	//Initial configurations

	private GameController gameController;

	void Start()
	{
		gameController = GetComponentInParent<GameController>();

		configureInitialProperties();

		gameController.OnPlayStateEntered += enteredPlayMode;
		gameController.OnSolutionStateEntered += enteredSandboxMode;
		gameController.OnCreateStateEntered += enteredSandboxMode;

		// Objects created outside Play are frozen at once; objects created in Play stay dynamic.
		if( gameController.GetCurrentState() != GameController.GameState.Play )
		{
			freezeRigidbody();
		}
	}

	void OnDestroy()
	{
		gameController.OnPlayStateEntered -= enteredPlayMode;
		gameController.OnSolutionStateEntered -= enteredSandboxMode;
		gameController.OnCreateStateEntered -= enteredSandboxMode;
	}

	void configureInitialProperties()
	{
		// Captured once at Start. Every flag change recomputes the gravity scale from this value,
		// which overwrites any other gravityScale set in the meantime.
		InitialGravityScale = objectRigidbody.gravityScale;

		// The backing fields are set directly, so UpdateGravityScale does not run here.
		m_bTouchingFrictionSurface = false;
		m_bGravityShiftActive = false;

		IsCannonActive = false;
		IsPortalActive = false;

		IsObjectDestroyed = false;
	}

	void enteredPlayMode()
	{
		unfreezeRigidbody();
	}

	void enteredSandboxMode()
	{
		IsCannonActive = false;
		IsPortalActive = false;
		IsObjectDestroyed = false;

		freezeRigidbody();
	}

	void UpdateGravityScale()
	{
		// With InitialGravityScale 1, friction gives 0, shift alone gives -1 and neither gives 1.
		// Friction and shift together give 0.
		if( m_bTouchingFrictionSurface )
		{
			objectRigidbody.gravityScale = 0.0f;
		}
		else if( m_bGravityShiftActive )
		{
			objectRigidbody.gravityScale = -InitialGravityScale;
		}
		else
		{
			objectRigidbody.gravityScale = InitialGravityScale;
		}
	}

	void freezeRigidbody()
	{
		//Freeze rigidbody
		objectRigidbody.Sleep();
		if( objectPosition.HasValue ){
			transform.localPosition = objectPosition.Value;
		}
		if( objectRotation.HasValue ){
			transform.localRotation = objectRotation.Value;
		}
		objectRigidbody.isKinematic = true;
	}

	void unfreezeRigidbody()
	{
		objectPosition = transform.localPosition;
		objectRotation = transform.localRotation;
		objectRigidbody.WakeUp();
		objectRigidbody.isKinematic = false;
	}
		
}
