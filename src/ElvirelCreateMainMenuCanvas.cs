/*
 * Shows a back button while the GameController is in its create or solution state, and at the same
 * time fades out and disables the first child CanvasGroup. Pressing back reloads the scene through
 * ApplicationManager. The three state subscriptions made in Start are undone in OnDestroy.
 */
using UnityEngine;
using Vexe.Runtime.Extensions;
using UnityEngine.UI;
using UnityEngine.Events;
using Vexe.Runtime.Types;

public class ElvirelCreateMainMenuCanvas : MonoBehaviour {
	public GameController gameController;
	public Button backButton;

	void Start() {
		gameController.OnCreateStateEntered += EnableBack;
		gameController.OnSolutionStateEntered += EnableBack;
		gameController.OnCreateStateExited += DisableBack;
		backButton.onClick.AddListener(delegate {
			Singleton<ApplicationManager>.Instance.ReloadScene(true);
		});
		backButton.gameObject.SetActive(false);
	}

	void OnDestroy() {
		gameController.OnCreateStateEntered -= EnableBack;
		gameController.OnCreateStateExited -= DisableBack;
		gameController.OnSolutionStateEntered -= EnableBack;
	}

	void EnableBack() {
		GetComponentInChildren<CanvasGroup>().interactable = false;
		GetComponentInChildren<CanvasGroup>().blocksRaycasts = false;
		GetComponentInChildren<CanvasGroup>().alpha = 0;
		backButton.gameObject.SetActive(true);
	}

	void DisableBack() {
		backButton.gameObject.SetActive(false);
	}
}
