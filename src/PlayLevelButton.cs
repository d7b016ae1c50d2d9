/*
 * Opens the level selection grid on click. When a level path is picked, it hides the grid, loads
 * that level from its path and starts the game controller's solution.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayLevelButton : MonoBehaviour
{

    private GameController gameController;
    private LevelManager levelManager;
    private LevelSelectionGrid levelSelectionGrid;

    // Use this for initialization
    void Start()
    {
        // Dependencies are found by a scene search at Start rather than assigned in the inspector.
        gameController = FindObjectOfType<GameController>();
        levelManager = FindObjectOfType<LevelManager>();
        levelSelectionGrid = FindObjectOfType<LevelSelectionGrid>();

        GetComponent<Button>().onClick.AddListener(OnButtonClick);
    }

    void OnButtonClick()
    {
        levelSelectionGrid.Show(PayLevel);
    }

    void PayLevel(string path)
    {
        levelSelectionGrid.Hide();
        levelManager.LoadLevelFromPath(path, false);
        gameController.StartSolution();
    }

}
