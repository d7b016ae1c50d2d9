/*
 * The Play button. It hides and shows itself through a ButtonAnimator in response to game-state,
 * drag and zoom events, and it only becomes visible in the Create or Solution states. A click
 * starts play and refits the camera. If the last solution check was invalid, the click instead
 * plays an error sound and invokes OnTriedToPlayInvalidLevel. Validity is tracked from the
 * GameController's valid and invalid solution events, which also tint the button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(ButtonAnimator))]
public class PlayButton : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy.
    /// </summary>
    public static PlayButton Current = null;
    /// <summary>
    /// Defaults to an empty delegate so HandleOnClick can invoke it without a null check.
    /// </summary>
    public UnityAction OnTriedToPlayInvalidLevel = () => {};

    public GameController gameController;
    public CameraFitter cameraFitter;

	[Header("Audio feedback")]
    public AudioClip buttonPressedClip;
	public AudioClip levelInvalidSound;
    public AudioSource sfxPlayer;

	public DragNotificationCenter dragNotificationCenter;
	public CameraZoom cameraZoom;

	public Image remainingAttemptsBackgroundImage;
	public Text remainingAttemptsText;
	public Color normalColor;
	public Color disabledColor;

    /// <summary>
    /// Starts as true and is then set by the most recent valid or invalid solution event.
    /// </summary>
    private bool isLevelLayoutValid = true;

    private Button buttonReference;
	private ButtonAnimator animator;
    private Image buttonImage;

    void Awake()
    {
        Current = this;
    }

    void Start()
    {
		buttonReference = GetComponent<Button>();
        buttonImage = buttonReference.targetGraphic as Image;
        animator = GetComponent<ButtonAnimator>();
        buttonReference.onClick.AddListener(HandleOnClick);

		gameController.OnPlayStateEntered += () => 
		{
			Hide();
		};
		gameController.OnSolutionStateEntered += () =>
		{
			Show();
		};
        gameController.OnCreateStateEntered += () =>
        {
			// In the Create state, the remaining-attempts counter is switched off before the
			// button is shown.
			remainingAttemptsBackgroundImage.enabled = false;
			remainingAttemptsText.enabled = false;
			Show();
        };

		// Hiding during drags and zooms is undone afterwards. Show re-checks the game state, so
		// the button does not reappear during Play.
		dragNotificationCenter.OnElementStartedDrag += (GameObject target) =>
		{
			Hide();
		};

		dragNotificationCenter.OnElementEndedDrag += (GameObject target) =>
		{
			Show();
		};

		cameraZoom.OnZoomEnded += () =>
		{
			Show();
		};
		cameraZoom.OnZoomStarted += () =>
		{
			Hide();
		};

		gameController.OnInvalidSolutionReached += OnInvalidSolutionReached;
		gameController.OnValidSolutionReached += OnValidSolutionReached;

		gameController.OnPrepareForUploadStateEntered += () =>
		{
			Hide();
		};
    }

    /// <summary>
    /// An invalid layout blocks play before the state check is made.
    /// </summary>
    private void HandleOnClick()
    {
        if (!isLevelLayoutValid)
        {
            OnTriedToPlayInvalidLevel();
			sfxPlayer.PlayOneShot(levelInvalidSound);
            return;
        }

        // Clicking while already in Play does nothing.
        if (gameController.GetCurrentState() != GameController.GameState.Play)
        {
            gameController.StartPlay();
			// The player is stopped and its clip swapped so the press sound restarts from the
			// beginning.
			sfxPlayer.Stop();
			sfxPlayer.clip = buttonPressedClip;
			sfxPlayer.Play();
            cameraFitter.FitCameraToLevelBounds(true, false);
        }
    }

    void OnDestroy()
    {
		// Only the two method-group handlers are removed here. The lambdas added in Start stay
		// subscribed.
		gameController.OnInvalidSolutionReached -= OnInvalidSolutionReached;
		gameController.OnValidSolutionReached -= OnValidSolutionReached;
        Current = null;
    }

    void OnInvalidSolutionReached()
    {
        isLevelLayoutValid = false;
        buttonImage.color = disabledColor;
    }

    void OnValidSolutionReached()
    {
        isLevelLayoutValid = true;
        buttonImage.color = normalColor;
    }

    /// <summary>
    /// Visible only in the Create and Solution states. Hiding is never gated.
    /// </summary>
    bool ShouldShow()
    {
        GameController.GameState currentState = gameController.GetCurrentState();
        return currentState == GameController.GameState.Create || currentState == GameController.GameState.Solution;
    }

    void Show()
    {
        if (!ShouldShow())
        {
            return;
        }

        animator.Show();
    }

    void Hide()
    {
        animator.Hide();
    }
}
