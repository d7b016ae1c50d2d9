/*
 * Controls the in-game hint button. An animator bool shows it only in the Play or Solution state,
 * and only while another hint can be placed. It is rechecked when hints are placed and when the
 * solution state is entered. After 50 seconds a focus animation is triggered, and a click opens
 * the hint screen and cancels or reverses that focus.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HintShowMenuButton : MonoBehaviour
{
    public WantHintScreen wantHintScreen;
    public Animator showHideHintAnimator;
    public ElementPlacer elementPlacer;
    public GameController gameController;

    private Animator animator;
    /// <summary>
    /// Holds the pending focus coroutine. It is set to null after the first click, so later clicks
    /// skip stopping and unfocusing.
    /// </summary>
    private IEnumerator currentFocusRoutine;
    private Button hintButton;

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();

        this.elementPlacer.OnHintsPlaced += OnHintsPlaced;

        hintButton = GetComponent<Button>();
        hintButton.onClick.AddListener (OnHintButtonClicked);

		currentFocusRoutine = FocusAfterTime ();
		StartCoroutine (currentFocusRoutine);

        gameController.OnSolutionStateEntered += () =>
        {
            UpdateStatus();
        };
    }

    private void OnHintButtonClicked ()
    {
        this.wantHintScreen.Show ();
        if (currentFocusRoutine != null) {
        	StopCoroutine (currentFocusRoutine);
        	// Unfocus fires even when the 50-second wait has not yet ended, so the animator can
        	// get Unfocus without a prior Focus.
        	Unfocus ();
        	currentFocusRoutine = null;
        }
    }

    void OnHintsPlaced ()
    {
    	UpdateStatus ();
    }

    public void UpdateStatus()
    {
        var state = gameController.GetCurrentState();
        // Any state other than Play or Solution hides the button, whether or not hints are
        // available.
        if (state != GameController.GameState.Solution && state != GameController.GameState.Play)
        {
            Hide();
            return;
        }

        if (!elementPlacer.CanPlaceNewHint())
        {
            Hide();
            return;
        }
        
        Show();
    }
    
    /// <summary>
    /// Waits a fixed 50 seconds, then triggers Focus once.
    /// </summary>
    IEnumerator FocusAfterTime ()
    {
        yield return new WaitForSeconds (50.0f);
        animator.SetTrigger ("Focus");
    }

    void Unfocus ()
    {
        animator.SetTrigger ("Unfocus");
    }

    void Show()
    {
        this.showHideHintAnimator.SetBool("Show Hint", true);
    }

    void Hide()
    {
        this.showHideHintAnimator.SetBool("Show Hint", false);
    }
}
