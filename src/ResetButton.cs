/*
 * A reset button. A click only acts in the Play state, where it restarts the press sound and calls
 * ReturnToLastState. The button is shown when Play is entered and hidden when Solution or Create
 * is entered.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

[RequireComponent(typeof(ButtonAnimator))]
public class ResetButton : MonoBehaviour
{
    [Header("Audio feedback")]
    public AudioClip buttonPressedClip;
    public AudioSource sfxPlayer;

    public GameController gameController;

    private Button buttonReference;
    private ButtonAnimator animator;

    void Start()
    {
        animator = GetComponent<ButtonAnimator>();
        buttonReference = GetComponent<Button>();
        buttonReference.onClick.AddListener(() =>
        {
            if (gameController.GetCurrentState() == GameController.GameState.Play)
            {
				// The player is stopped and its clip reassigned so the press sound always starts
				// from the beginning.
				sfxPlayer.Stop();
				sfxPlayer.clip = buttonPressedClip;
				sfxPlayer.Play();
                gameController.ReturnToLastState();
            }
        });

        gameController.OnPlayStateEntered += Show;
        gameController.OnSolutionStateEntered += Hide;
        gameController.OnCreateStateEntered += Hide;
    }

    void Hide()
    {
        animator.Hide();
    }

    void Show()
    {
        animator.Show();
    }
};
