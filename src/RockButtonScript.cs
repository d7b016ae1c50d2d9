/*
 * Presses when a ball hits the button fast enough from above, and raises a static event shared by
 * all buttons so that every registered door toggles. The activation collider is enabled only in
 * play. A press disables it and sets buttonIsAnimating, which blocks further presses until
 * ReenableAnimation runs. TotemToggleDoors raises the same event without a button.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class RockButtonScript : MonoBehaviour {

	public delegate void RockButtonPressedEventHandler();
	/// <summary>
	/// Static, so it is shared by every button. DoorRotationalObjectScript adds its ToggleDoor at
	/// startup and removes it on destroy.
	/// </summary>
	private static event RockButtonPressedEventHandler ToggleAllDoors;

	public BoxCollider2D buttonActivationCollider;
	public ParticleSystem buttonMovementPS;
	public float surfaceVelocityThreshold = 0.02f;

	private Animator buttonAnimator;
	private string activationTag = "BallElementTag";

	private bool buttonIsAnimating;
	private bool isInGameMode;

	private GameController gameController;

	void Start()
	{
		buttonAnimator = GetComponent<Animator>();
		gameController = GetComponentInParent<GameController>();

		configureInitialProperties();

		gameController.OnPlayStateEntered += EnableObject;
		gameController.OnSolutionStateEntered += resetForSandboxMode;
		gameController.OnCreateStateEntered += resetForSandboxMode;
	}

	void OnDestroy()
	{
		gameController.OnPlayStateEntered -= EnableObject;
		gameController.OnSolutionStateEntered -= resetForSandboxMode;
		gameController.OnCreateStateEntered -= resetForSandboxMode;
	}

	void configureInitialProperties()
	{
		buttonIsAnimating = false;
		buttonActivationCollider.enabled = false;
		// A floor of float.Epsilon means only a positive approach speed can press; zero or
		// negative settings cannot let a resting or receding ball through.
		surfaceVelocityThreshold = Mathf.Max( float.Epsilon, surfaceVelocityThreshold );
	}

	void EnableObject()
	{
		isInGameMode = true;
		buttonActivationCollider.enabled = true;
	}

	void resetForSandboxMode()
	{
		buttonMovementPS.Stop( false );

		isInGameMode = false;
		buttonIsAnimating = false;
		buttonActivationCollider.enabled = false;
		buttonAnimator.ResetTrigger( "buttonActivate" );
		buttonAnimator.SetTrigger( "buttonReset" );
	}

	void OnCollisionEnter2D( Collision2D collisionObject )
	{
		if( buttonIsAnimating )
		{
			return;
		}
			
		//Check if object is of the configured tag
		if( collisionObject.collider.CompareTag( activationTag ) )
		{
			//Check if object is touching from above the button
			if( collisionObject.collider.IsTouching( buttonActivationCollider ) )
			{
				// Projects the relative velocity onto the reversed first contact normal. With
				// normal (0, 1) and relative velocity (3, -2) the result is 2, which passes the
				// default 0.02.
				float velocityTowardsButton = Vector2.Dot( collisionObject.relativeVelocity, - collisionObject.contacts[ 0 ].normal );
				if( velocityTowardsButton >= surfaceVelocityThreshold )
				{
					ActivateButton();
					// Doors toggle only in game mode. The null check covers an event with no
					// registered doors.
					if( isInGameMode && ToggleAllDoors != null )
					{
						ToggleAllDoors();
					}
				}
			}
		}
	}

	void ActivateButton()
	{
		buttonIsAnimating = true;
		buttonActivationCollider.enabled = false;
		buttonAnimator.SetTrigger( "buttonActivate" );
		buttonMovementPS.Play( false );
	}

	public static void TotemToggleDoors()
	{
		if( ToggleAllDoors != null )
		{
			ToggleAllDoors();
		}
	}

	public void ReenableAnimation()
	{
		// Re-arms only during play; resetForSandboxMode already clears the flag in the other
		// states.
		if( isInGameMode )
		{
			buttonIsAnimating = false;
			buttonActivationCollider.enabled = true;
			buttonMovementPS.Stop( false );
		}
	}

	public static void registerDoor( RockButtonPressedEventHandler doorToggleFunction )
	{
		ToggleAllDoors += doorToggleFunction;
	}

	public static void unregisterDoor( RockButtonPressedEventHandler doorToggleFunction )
	{
		ToggleAllDoors -= doorToggleFunction;
	}

}
