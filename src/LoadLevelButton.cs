/*
 * Opens the level selection grid on click. Choosing a level hides the grid, loads that level for
 * editing through the LevelManager, and then switches the GameController into editing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LoadLevelButton : MonoBehaviour {
	private GameController gameController;
	private LevelManager levelManager;
	public LevelSelectionGrid loadLevelSelection;

	void Start() {
		gameController = FindObjectOfType<GameController>();
		levelManager = FindObjectOfType<LevelManager>();
		GetComponent<Button>().onClick.AddListener(OnButtonClick);
	}

	void OnButtonClick() {
		loadLevelSelection.Show(LoadLevel);
	}
	
	void LoadLevel(string path) {
		loadLevelSelection.Hide();
		levelManager.LoadEditLevelFromPath(path);
		gameController.StartEditingLevel();
	}
}
