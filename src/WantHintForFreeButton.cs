/*
 * Places a hint for free when clicked. It puts the game into the solution state, asks the element
 * placer for a new hint, then fits the camera to the level bounds.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (Button))]
public class WantHintForFreeButton : MonoBehaviour
{
	private ElementPlacer elementPlacer;

	// Use this for initialization
	void Start ()
	{
        // The element placer is found once at Start, while the game controller and camera fitter
        // are found again on every click.
        this.elementPlacer = FindObjectOfType<ElementPlacer>();

		GetComponent<Button> ().onClick.AddListener (ClickedWantHintButton);
	}

	void ClickedWantHintButton ()
	{
        PlaceHint();
    }

    void PlaceHint()
    {
        var gameController = FindObjectOfType<GameController> ();
        gameController.EnsureIsInState (GameController.GameState.Solution);
        this.elementPlacer.PlaceNewHint ();
        var cameraFitter = FindObjectOfType<CameraFitter> ();
        cameraFitter.FitCameraToLevelBounds (true, true);
    }
}
