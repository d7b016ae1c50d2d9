/*
 * Gives a hint in exchange for watching a video ad. A click logs the request and shows an ad. The
 * result callback places the hint and logs completion only when the ad finished, and logs a
 * cancellation for any other result.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

[RequireComponent (typeof (Button))]
public class WantHintWithVideoAdButton : MonoBehaviour
{
	private ElementPlacer elementPlacer;

	// Use this for initialization
	void Start ()
	{
        this.elementPlacer = FindObjectOfType<ElementPlacer>();

		GetComponent<Button> ().onClick.AddListener (ClickedWantHintButton);
	}

	void ClickedWantHintButton ()
	{
        AnalyticsTracker.Instance.OnVideoAdRequested ();
        ShowAdvertisement ();
    }

    void ShowAdvertisement ()
    {
        ShowOptions options = new ShowOptions ();
        options.resultCallback = delegate (ShowResult result) {
            // Skipped and failed results are both logged as cancelled, and no hint is placed.
            if (result == ShowResult.Finished) {
                PlaceHint ();
                AnalyticsTracker.Instance.OnVideoAdFinished ();
            } else {
                AnalyticsTracker.Instance.OnVideoAdCancelled ();
            }
        };
        Advertisement.Show (null, options);
    }

    void PlaceHint ()
    {
        var gameController = FindObjectOfType<GameController> ();
        // Forces the solution state before placing the hint and refitting the camera, in the same
        // order as the free and gem buttons.
        gameController.EnsureIsInState (GameController.GameState.Solution);
        this.elementPlacer.PlaceNewHint ();
        var cameraFitter = FindObjectOfType<CameraFitter> ();
        cameraFitter.FitCameraToLevelBounds (true, true);
    }
}
