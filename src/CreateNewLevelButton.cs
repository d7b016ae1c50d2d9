/*
 * Wires the attached Button so each click tells the scene's GameController to start editing a
 * level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CreateNewLevelButton : MonoBehaviour {
	private GameController gameController;

	void Start() {
		gameController = FindObjectOfType<GameController>();
		GetComponent<Button>().onClick.AddListener(OnButtonClick);
	}

	void OnButtonClick() {
		gameController.StartEditingLevel();
	}
}
