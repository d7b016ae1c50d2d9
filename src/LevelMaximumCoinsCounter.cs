/*
 * Shows the player's best gem count for the current level as "n/3", refreshed whenever
 * LevelManager instantiates a level.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelMaximumCoinsCounter : MonoBehaviour
{
    public Text text;
    public LevelManager levelManager;
    public GameObject coinsCounterRoot;

    void Start()
    {
        levelManager.DidInstantiateLevel += DidInstantiateLevel;
    }

    void DidInstantiateLevel()
    {
        Level level = levelManager.CurrentLevel;
        // Levels without a campaign identifier hide the counter entirely.
        if (string.IsNullOrEmpty(level.campaignIdentifier))
        {
            coinsCounterRoot.gameObject.SetActive(false);
            return;
        }

        coinsCounterRoot.gameObject.SetActive(true);
        int collectedGems = Singleton<Player>.Instance.GetMaximumNumberOfCollectedGemsInCampaignLevel(level);
        text.text = collectedGems.ToString() + "/3";
    }
}
