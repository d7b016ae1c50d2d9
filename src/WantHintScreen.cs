/*
 * A popup whose hint options are chosen each time it is shown, from how many hints the player has
 * used. With at most one used, only the free button appears. With more, the gems button appears,
 * plus the video ad button when ads are supported and ready.
 */
using UnityEngine;

[RequireComponent (typeof (Popup))]
public class WantHintScreen : MonoBehaviour
{
    public WantHintWithGemsButton wantHintWithGemsButton;
    public WantHintWithVideoAdButton wantHintWithVideoAdButton;
    public WantHintForFreeButton wantHintForFreeButton;

    void OnPopupShown ()
    {
        var numHintsUsed = Player.Instance.NumberOfHintsUsed ();
        // For example, 0 or 1 hints used gives the free button, while 2 switches to the paid
        // options.
        if (numHintsUsed > 1) 
        {
            wantHintForFreeButton.gameObject.SetActive (false);
            wantHintWithGemsButton.gameObject.SetActive (true);
            // An ad that is not ready is reported to analytics, and the ad button is then hidden.
            if (!UnityEngine.Advertisements.Advertisement.IsReady ()) {
                AnalyticsTracker.Instance.OnNoVideoAdsAvailable ();
            }
            wantHintWithVideoAdButton.gameObject.SetActive (UnityEngine.Advertisements.Advertisement.isSupported && UnityEngine.Advertisements.Advertisement.IsReady ());
        } else 
        {            
            wantHintForFreeButton.gameObject.SetActive (true);
            wantHintWithGemsButton.gameObject.SetActive (false);
            wantHintWithVideoAdButton.gameObject.SetActive (false);
        }
    }

    public void Show ()
    {
        GetComponent<Popup> ().Show ();
    }
}
