/*
 * Shows and enables the canvas group only while the parent game controller is in the Play state.
 * It subscribes to the state's enter and exit events in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class PlayCanvas : MonoBehaviour
{

    public CanvasGroup group;
    private GameController gameController;

    void Start()
    {
        gameController = GetComponentInParent<GameController>();
        gameController.OnPlayStateEntered += OnPlayStateEntered;
        gameController.OnPlayStateExited += OnPlayStateExited;

        // The events only fire on transitions, so the starting state is checked once to hide the
        // group when play is not already running.
        if (gameController.GetCurrentState() != GameController.GameState.Play)
        {
            group.alpha = 0;
            group.interactable = false;
        }
    }

    void OnDestroy()
    {
        gameController.OnPlayStateEntered -= OnPlayStateEntered;
        gameController.OnPlayStateExited -= OnPlayStateExited;
    }

    void OnPlayStateEntered()
    {
        group.alpha = 1;
        group.interactable = true;
    }

    void OnPlayStateExited()
    {
        group.alpha = 0;
        group.interactable = false;
    }
}
