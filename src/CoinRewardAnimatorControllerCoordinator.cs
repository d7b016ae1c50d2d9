/*
 * Plays the coin reward sequence after a level is finished and keeps the level's coin mark image
 * in step with the player's record. When LevelManager instantiates a level, the previous best coin
 * count is stored and the mark sprite is chosen from it. Show later compares the new result
 * against that stored value to count up only newly earned coins and to decide whether the mark
 * glows. The three coin animations run one after another, each awaited before the next.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CoinRewardAnimatorControllerCoordinator : MonoBehaviour
{
    public CoinRewardAnimatorController firstCoinAnimatorController;
    public CoinRewardAnimatorController secondCoinAnimatorController;
    public CoinRewardAnimatorController thirdCoinAnimatorController;

    public Sprite uncompletedMarkSprite;
    public Sprite zeroCoinsMarkSprite;
    public Sprite oneCoinMarkSprite;
    public Sprite twoCoinsMarkSprite;
    public Sprite threeCoinsMarkSprite;
    public Image coinsMarkImage;
    
    public Text totalCoinsText;
    public LevelManager levelManager;
    public MarkGlowAnimator markGlowAnimator;

    /// <summary>
    /// The best count before this run, captured in OnLevelInstantiated; ShowRoutine relies on it
    /// having been set for the same level.
    /// </summary>
    private int levelAmountCoinsBeforeCompletion;

    void Start()
    {
        levelManager.DidInstantiateLevel += OnLevelInstantiated;
    }

    void OnLevelInstantiated()
    {
        levelAmountCoinsBeforeCompletion = Singleton<Player>.Instance.GetMaximumNumberOfCollectedGemsInCampaignLevel(levelManager.CurrentLevel);
        // Unfinished levels show the uncompleted mark whatever their count, and counts outside 0–3
        // leave the sprite unchanged.
        if (!Singleton<Player>.Instance.IsCampaignLevelFinished(levelManager.CurrentLevel))
        {
            coinsMarkImage.sprite = uncompletedMarkSprite;
        }
        else if (levelAmountCoinsBeforeCompletion == 0)
        {
            coinsMarkImage.sprite = zeroCoinsMarkSprite;
        }
        else if (levelAmountCoinsBeforeCompletion == 1)
        {
            coinsMarkImage.sprite = oneCoinMarkSprite;
        }
        else if (levelAmountCoinsBeforeCompletion == 2)
        {
            coinsMarkImage.sprite = twoCoinsMarkSprite;
        }
        else if (levelAmountCoinsBeforeCompletion == 3)
        {
            coinsMarkImage.sprite = threeCoinsMarkSprite;
        }
    }

    public void Show(Level finishedLevel, int numberOfCoinsCollected)
    {
        StartCoroutine(ShowRoutine(finishedLevel, numberOfCoinsCollected));
    }

    IEnumerator ShowRoutine(Level finishedLevel, int numberOfCoinsCollected)
    {
        // Only coins above the previous best are new. For example, with a previous best of 1, 3
        // collected and a player total of 10, newCoins is 2, so the display starts at 8, the first
        // two coins raise it to 9 and 10, and the third adds nothing.
        int newCoins = Mathf.Max(0, numberOfCoinsCollected - levelAmountCoinsBeforeCompletion);

        // Treats the player's total as already including the new coins, so subtracting them shows
        // the pre-reward value and the count-up ends at the current total.
        int coinsBefore = (int)Singleton<Player>.Instance.CurrentAmountGems() - newCoins;
        int coinsNow = coinsBefore;
        totalCoinsText.text = coinsNow.ToString();

        yield return new WaitForSeconds(1.2f);
        if (numberOfCoinsCollected > 0)
        {
            // Waits for each coin animation to finish before the next starts.
            yield return StartCoroutine(firstCoinAnimatorController.Show());

            if (newCoins > 0)
            {
                coinsNow++;
                totalCoinsText.text = coinsNow.ToString();
            }
        }

        if (numberOfCoinsCollected > 1)
        {
            yield return StartCoroutine(secondCoinAnimatorController.Show());

            if (newCoins > 1)
            {
                coinsNow++;
                totalCoinsText.text = coinsNow.ToString();
            }
        }
        if (numberOfCoinsCollected > 2)
        {
            yield return StartCoroutine(thirdCoinAnimatorController.Show());

            if (newCoins > 2)
            {
                coinsNow++;
                totalCoinsText.text = coinsNow.ToString();
            }
        }

        // Counts other than 1–3 fall back to the zero-coin mark.
        Sprite nextMarkSprite = zeroCoinsMarkSprite;
        if (numberOfCoinsCollected == 1)
        {
            nextMarkSprite = oneCoinMarkSprite;
        }
        else if (numberOfCoinsCollected == 2)
        {
            nextMarkSprite = twoCoinsMarkSprite;
        }
        else if (numberOfCoinsCollected == 3)
        {
            nextMarkSprite = threeCoinsMarkSprite;
        }

        // There is no glow when the result is below the previous best, so the mark is not replaced
        // by a lower one.
        if (numberOfCoinsCollected < levelAmountCoinsBeforeCompletion)
        {
            yield break;
        }
        markGlowAnimator.ShowGlow(nextMarkSprite);
    }

}
