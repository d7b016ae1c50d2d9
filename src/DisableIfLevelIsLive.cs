/*
 * Deactivates its own game object whenever the level manager finishes instantiating a level that
 * reports itself as live.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableIfLevelIsLive : MonoBehaviour
{
    public LevelManager levelManager;

    void Start()
    {
        levelManager.DidInstantiateLevel += HandleDidInstantiateLevel;
    }

    void HandleDidInstantiateLevel()
    {
        if (levelManager.CurrentLevel.IsLive())
        {
            gameObject.SetActive(false);
        }
    }
}
