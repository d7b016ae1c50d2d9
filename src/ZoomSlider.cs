/*
 * A slider that mirrors the camera zoom progress. It appears when a zoom starts and hides when it
 * ends. The component disables itself while hidden so Update stops copying the value.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Slider))]
public class ZoomSlider : MonoBehaviour 
{
	public CameraZoom cameraZoom;
	public GameController gameController;

    private Animator animator;
    private Slider slider;

	// Use this for initialization
	void Start () 
	{
        animator = GetComponent<Animator>();
        slider = GetComponent<Slider>();
		cameraZoom.OnZoomEnded += () =>
		{
			Hide();
		};

		cameraZoom.OnZoomStarted += () =>
		{
			Show();
		};
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Runs only while enabled, which Show and Hide tie to the slider's visibility.
		slider.value = cameraZoom.ZoomProgress;
	}

    void Show()
    {
        if(ShouldShow())
        {
            animator.SetBool("Show", true);
            // Re-enables Update only when the show actually happens.
            enabled = true;
        }
    }

	void Hide()
	{
        animator.SetBool("Show", false);
        enabled = false;
    }

    bool ShouldShow()
    {
        // The slider stays hidden during zooms in the PrepareForUpload state.
        return !(gameController.GetCurrentState() == GameController.GameState.PrepareForUpload);
    }
}
