/*
 * Shows the attached button animator when the game controller enters the configured state and
 * hides it when that state is exited, by registering both callbacks in Start.
 */
using UnityEngine;
using Vexe.Runtime.Types;

[RequireComponent(typeof(ButtonAnimator))]
public class ActivateOnlyInState : BaseBehaviour
{
    public GameController.GameState state;
    public GameController gameController;

    void Start()
    {
        gameController.AddOnEnterStateAction(state, OnEnteredDesiredState);
        gameController.AddOnExitStateAction(state, OnExitedDesiredState);
    }

    void OnEnteredDesiredState()
    {
        GetComponent<ButtonAnimator>().Show();
    }

    void OnExitedDesiredState()
    {
        GetComponent<ButtonAnimator>().Hide();
    }
}
