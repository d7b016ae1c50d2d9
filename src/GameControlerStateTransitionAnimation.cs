/*
 * Plays an Animator trigger when the GameController reports the chosen transition type into the
 * chosen state. Start registers Fire with the first GameController found in the scene, and
 * OnDestroy unregisters it.
 */
using Vexe.Runtime.Types;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class GameControlerStateTransitionAnimation : BaseBehaviour {
	[Show]
	public GameController.GameStateTransitionType transitionType;
	[Show]
	public GameController.GameState targetState;
	[AnimVar]
	public string trigger;

	private GameController gameController;

	void Start() {
		gameController = FindObjectOfType<GameController>();
		gameController.AddStateAction(transitionType, targetState, Fire);
	}

	void OnDestroy() {
		if (gameController != null)
			gameController.RemoveStateAction(transitionType, targetState, Fire);
	}

	void Fire() {
		// A disabled component stays registered, so it only skips the trigger.
		if (!enabled)
			return;
		GetComponent<Animator>().SetTrigger(trigger);
	}
}
