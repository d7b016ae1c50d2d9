/*
 * Exposes a GameController state transition to the inspector. On Start it registers Fire for the
 * chosen transition type and target state, so the UnityEvent set up in the inspector runs on that
 * transition, and OnDestroy removes the registration.
 */
using UnityEngine;
using UnityEngine.Events;
using Vexe.Runtime.Types;

public class GameControlerStateTransitionEvent : BaseBehaviour {
	[Show]
	public GameController.GameStateTransitionType transitionType;
	[Show]
	public GameController.GameState targetState;
	public UnityEvent fireEvent;

	private GameController gameController;

	void Start() {
		gameController = FindObjectOfType<GameController>();
		gameController.AddStateAction(transitionType, targetState, Fire);
	}

	void OnDestroy() {
		gameController.RemoveStateAction(transitionType, targetState, Fire);
	}

	void Fire() {
		if (fireEvent != null)
			fireEvent.Invoke();
	}
}
