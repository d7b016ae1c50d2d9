/*
 * Limits how many times the player can enter Play on a level. After each level instantiation, it
 * loads the remaining tries from Player, subscribes to GameController state events and prepares
 * two click events for the Play button: the original one and a replacement that opens
 * NoMoreAttemptsPopup. Entering Play spends one try. Entering Solution with no tries left swaps in
 * the replacement event. Restoring from the popup resets the count and puts the original event
 * back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Vexe.Runtime.Types;



public class PlayButtonRestriction : BaseBehaviour
{
    public Button GoToPlayStateButton;
    public NoMoreAttemptsPopup NoMoreAttemptsPopup;
    public Text RemainingAttemptsText;
    public LevelManager levelManager;

    private Button.ButtonClickedEvent normalPlayButtonClickedEvent;
    private Button.ButtonClickedEvent disabledPlayButtonClickedEvent;

    [Show] public int NumRemainingAttempts { get; private set; }

    private void Start()
    {
        levelManager.DidInstantiateLevel += () =>
        {
            // The count is reloaded from Player each time a level is instantiated.
            NumRemainingAttempts = Singleton<Player>.Instance.NumberOfTriesLeftInLevel(levelManager.CurrentLevel);
            UpdateRemainingAttemptsText();
            var gameController = FindObjectOfType<GameController>();
            gameController.OnPlayStateEntered += HandleOnPlayStateEntered;
            gameController.OnSolutionStateEntered += HandleOnSolutionStateEntered;

            // Keeps the button's own event object so it can be put back later by
            // RestoreNumberOfAttempts.
            normalPlayButtonClickedEvent = GoToPlayStateButton.onClick;
            disabledPlayButtonClickedEvent = new Button.ButtonClickedEvent();
            disabledPlayButtonClickedEvent.AddListener(HandleOnPlayButtonClickedWithNoAttemptsLeft);

            RemainingAttemptsText.gameObject.SetActive(true);
            // Called right away so a level that starts with zero tries is blocked before the first
            // play.
            HandleOnSolutionStateEntered();
        };


    }

    private void HandleOnSolutionStateEntered()
    {
        // For example, with 1 try left, entering Play drops the count to 0, and returning to
        // Solution swaps the click event.
        if (NumRemainingAttempts <= 0)
        {
            GoToPlayStateButton.onClick = disabledPlayButtonClickedEvent;
        }
    }

    private void HandleOnPlayStateEntered()
    {
        NumRemainingAttempts -= 1;
        UpdateRemainingAttemptsText();
    }

    private void UpdateRemainingAttemptsText()
    {
        RemainingAttemptsText.text = NumRemainingAttempts.ToString();
    }

    private void HandleOnPlayButtonClickedWithNoAttemptsLeft()
    {
        NoMoreAttemptsPopup.Show(RestoreNumberOfAttempts);
    }

    private void RestoreNumberOfAttempts()
    {
        // The restored count always comes from communityLevelBaseNumberOfTries, whatever kind of
        // level is loaded.
        NumRemainingAttempts = Singleton<GameConfig>.Instance.communityLevelBaseNumberOfTries;

        Level level = levelManager.CurrentLevel;
        // The count is written back to Player only for non-community levels, but a save is
        // requested in both cases.
        if (!level.IsCommunityLevel())
        {
            Singleton<Player>.Instance.UpdateNumberOfTriesInLevel(levelManager.CurrentLevel, NumRemainingAttempts);
        }
        Singleton<Player>.Instance.SaveToDiskWhenPossible();
        UpdateRemainingAttemptsText();
        GoToPlayStateButton.onClick = normalPlayButtonClickedEvent;
    }
}
