/*
 * Displays the campaign reward popup once the solve-attempt tracker reports that the player was
 * rewarded. The popup's shown callback starts a coroutine that triggers the reward animations and
 * hides the friends panel while it waits for the player's statistics. It then writes either the
 * score or a connection message and reveals the friends panel for the current level.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Popup))]
public class CampaignRewardScreen : MonoBehaviour
{
    public Text resultText;
    public LevelSolveAttemptTracker solveAttemptTracker;
    public FriendsTopScoresPanel friendsTopScoresPanel;
    public Animator bootstrapAnimator;
    public CoinRewardAnimatorControllerCoordinator coinRewardAnimatorControllerCoordinator;
    public CollectableController collectableController;
    public LevelManager levelManager;

    void Start()
    {
        solveAttemptTracker.OnPlayerRewarded += delegate { GetComponent<Popup>().Show(); };
    }

    void OnPopupShown()
    {
        StartCoroutine(ShowRoutine());
    }

    IEnumerator ShowRoutine()
    {
        bootstrapAnimator.SetTrigger("Show");
        coinRewardAnimatorControllerCoordinator.Show(levelManager.CurrentLevel, collectableController.GetNumberOfCollectablesPicked());

        // Hidden until the statistics arrive, so the panel only appears together with the final
        // result text.
        friendsTopScoresPanel.gameObject.SetActive(false);
        resultText.text = "Loading Result";

        // Waits on the tracker's coroutine; a null result is taken as no connection and gets the
        // message below instead of a score.
        Coroutine<LevelPlayerStatistics> routine = solveAttemptTracker.WaitForPlayerStatistics();
        yield return routine.coroutine;
        LevelPlayerStatistics statistics = routine.Value;

        string result = null;
        if (statistics == null)
        {
            result = "Connect your internet to see and compare your score!";
        }
        else
        {
            result = string.Format("Your score : <b>{0}</b>", statistics.PlayerScore.ToString());
        }

        resultText.text = result;
        friendsTopScoresPanel.gameObject.SetActive(true);
        friendsTopScoresPanel.Show(FindObjectOfType<LevelManager>().CurrentLevel);
    }

    public void RepeatCurrentLevel()
    {
        Singleton<ApplicationManager>.Instance.ReloadScene(false);
    }
}
