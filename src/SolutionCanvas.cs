/*
 * Expands and collapses a canvas through animator triggers as the parent GameController enters and
 * leaves the Solution state. It subscribes in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class SolutionCanvas : MonoBehaviour {
	Animator animator;
	GameController gameController;

	// Use this for initialization
	void Start () 
	{
		animator = GetComponent<Animator>();
		gameController = GetComponentInParent<GameController>();
		gameController.OnSolutionStateExited += OnSolutionStateExited;
		gameController.OnSolutionStateEntered += OnSolutionStateEntered;

		// When the scene does not start in Solution, the canvas collapses instantly instead of
		// playing the collapse animation.
		if(gameController.GetCurrentState() != GameController.GameState.Solution)
		{
			HideNow();
		}
	}
	
	void OnDestroy ()
	{	
		gameController.OnSolutionStateExited -= OnSolutionStateExited;
		gameController.OnSolutionStateEntered -= OnSolutionStateEntered;
	}

	void OnSolutionStateExited()
	{
		animator.SetTrigger("Collapse");
	}

	void OnSolutionStateEntered()
	{
		animator.SetTrigger("Expand");	
	}

	void HideNow()
	{
		animator.SetTrigger("Instant Collapse");
	}
}
