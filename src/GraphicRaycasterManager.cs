/*
 * Keeps a GraphicRaycaster enabled only while the GameController is in one chosen state. Start
 * sets the raycaster from the current state, then registers enter and exit actions for later
 * transitions, which OnDestroy removes. If no controller is assigned, it uses one found among its
 * parents.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicRaycasterManager : MonoBehaviour {
	public GameController.GameState enabledState;
	public GameController gameController;

	private GraphicRaycaster raycaster;
	
	void Start () {
		if (gameController == null)
			gameController = GetComponentInParent<GameController>();
		raycaster = GetComponent<GraphicRaycaster>();
		if (gameController.GetCurrentState() != enabledState)
			DisableRaycaster();
		else
			EnableRaycaster();
		gameController.AddOnEnterStateAction(enabledState, EnableRaycaster);
		gameController.AddOnExitStateAction(enabledState, DisableRaycaster);
	}

	void OnDestroy() {
		gameController.RemoveOnEnterStateAction(enabledState, EnableRaycaster);
		gameController.RemoveOnExitStateAction(enabledState, DisableRaycaster);
	}

	void DisableRaycaster() {
		raycaster.enabled = false;
	}

	void EnableRaycaster() {
		raycaster.enabled = true;
	}
}
