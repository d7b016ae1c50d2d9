/*
 * Saves the level manager's current level to disk each time the attached button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveLevelButton : MonoBehaviour
{
    public LevelManager levelManager;

    // Use this for initialization
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(delegate { levelManager.SaveCurrentLevelToDisk(); });
    }
}
