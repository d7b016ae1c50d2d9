/*
 * Buys a hint with gems. The price is read from the game config at Start and shown on the button.
 * A click spends it and places the hint when the player can afford it; otherwise it opens the
 * get-more-coins popup with the shortfall.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class WantHintWithGemsButton : MonoBehaviour
{
    public Text gemsAmount;

	private ElementPlacer elementPlacer;
    private int gemsRequiredAmount;

	// Use this for initialization
	void Start ()
	{
        elementPlacer = FindObjectOfType<ElementPlacer>();

		Button button = GetComponent<Button> ();
		button.onClick.AddListener (ClickedWantHintButton);

        gemsRequiredAmount = GameConfig.Instance.gemsRequiredToPlaceHint;
        gemsAmount.text = gemsRequiredAmount.ToString ();
	}

	void ClickedWantHintButton ()
	{
        ProcessRequiredGems ();
    }

    void ProcessRequiredGems ()
    {
        // The expense carries the price as an unsigned amount, tagged with the PlaceHint origin.
        var playerExpense = new PlayerExpense ((uint)gemsRequiredAmount, PlayerExpense.Origin.PlaceHint);

        if (Player.Instance.CanSpend(playerExpense)) {
            Player.Instance.Spend (playerExpense);
            PlaceHint ();
        } else {
            // The shortfall is the price minus the current gems, so a price of 10 with 4 gems
            // shows 6.
            GetMoreCoins.Show(gemsRequiredAmount - (int)Player.Instance.CurrentAmountGems());
        }
    }

    void ShowAdvertisement ()
    {
        ShowOptions options = new ShowOptions ();
        options.resultCallback = delegate(ShowResult result) {
            if (result == ShowResult.Finished) {
                PlaceHint ();
            }
        };
        Advertisement.Show (null, options);
    }

    void PlaceHint ()
    {
        // Forces the solution state before placing the hint, then fits the camera to the level
        // bounds. The controller and fitter are found again on each purchase.
        var gameController = FindObjectOfType<GameController> ();
        gameController.EnsureIsInState (GameController.GameState.Solution);
        this.elementPlacer.PlaceNewHint ();
        var cameraFitter = FindObjectOfType<CameraFitter> ();
        cameraFitter.FitCameraToLevelBounds (true, true);
    }
}
