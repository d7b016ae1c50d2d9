/*
 * The toggle button for the available-elements drawer. It hides and shows through a ButtonAnimator
 * on game-state, drag, zoom and drawer-availability events. Show is gated by ShouldShow: the
 * button appears only in Create or Solution and only while elements remain. Hide also turns the
 * toggle off. A counter shows the total remaining elements only when the drawer can run out.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ButtonAnimator))]
public class ToggleElementDrawerButton : MonoBehaviour 
{
	public GameController gameController;
	public AvailableElementsDrawer availableElementsDrawer;
	public DragNotificationCenter dragNotificationCenter;
	public CameraZoom cameraZoom;

	public GameObject numberAvailableElementsRootGO;
	public Text numberAvailableElementsText;

    private ButtonAnimator animator;
    private Toggle toggle;

	void Start()
	{
        animator = GetComponent<ButtonAnimator>();
        toggle = GetComponent<Toggle>();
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
            Show();
        };
		gameController.OnPrepareForUploadStateEntered += () =>
		{
			Hide();
		};

		dragNotificationCenter.OnElementStartedDrag += (GameObject target) =>
		{
			Hide();
		};
		
		dragNotificationCenter.OnElementEndedDrag += (GameObject target) =>
		{
			Show();
		};
		
        availableElementsDrawer.OnNoElementsAvailable += () =>
        {
			Hide();
        };

        availableElementsDrawer.OnElementsAvailable += () =>
        {
			Show();
        };

		// The counter is refreshed on every total change, and its root is hidden for drawers with
		// unlimited elements.
		availableElementsDrawer.OnTotalNumAvailableElementsChanged += () =>
		{
			if(availableElementsDrawer.canRunOutOfElements)
			{
				numberAvailableElementsRootGO.SetActive(true);
				numberAvailableElementsText.text = availableElementsDrawer.totalNumAvailableElements.ToString();
			}
			else
			{
				numberAvailableElementsRootGO.SetActive(false);
			}
		};

		cameraZoom.OnZoomEnded += () =>
		{
			Show();
		};
		cameraZoom.OnZoomStarted += () =>
		{
			Hide();
		};
		// The same counter logic is applied once at start so the initial value appears before any
		// change event.
		if(availableElementsDrawer.canRunOutOfElements)
		{
			numberAvailableElementsRootGO.SetActive(true);
			numberAvailableElementsText.text = availableElementsDrawer.totalNumAvailableElements.ToString();
		}
		else
		{
			numberAvailableElementsRootGO.SetActive(false);
		}
	}


	public void Activate()
	{
		toggle.isOn = true;
	}

    bool ShouldShow()
    {
        // With zero elements left, the button stays hidden whatever the game state.
        if(availableElementsDrawer.totalNumAvailableElements == 0)
        {
            return false;
        }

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
        // The toggle is turned off before hiding, so the button never disappears while switched
        // on.
        toggle.isOn = false;
		animator.Hide();
	}
}
