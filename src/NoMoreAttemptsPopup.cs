/*
 * Shows the out-of-attempts popup: it stores the yes callback, prices the gem button from
 * GameConfig, plays the popup, and offers the video-ad button only when an ad is ready.
 */
using UnityEngine;
using UnityEngine.Advertisements;

[RequireComponent(typeof(Popup))]
public class NoMoreAttemptsPopup : MonoBehaviour {
	public GemLockedButton confirmLockedButton;
	public VideoAdLockedButton videoAdLockedButton;

	private Popup popup;

	void Start() {
	}

	public void Show(UnityEngine.Events.UnityAction onYesButtonClicked) {
		popup = GetComponent<Popup>();
		popup.OnYesButtonClickedAction = onYesButtonClicked;
		confirmLockedButton.NumberOfRequiredGems = Singleton<GameConfig>.Instance.gemsRequiredToEarnMorePlayAttempts;
		GetComponent<Popup>().Show();

		videoAdLockedButton.gameObject.SetActive(Advertisement.IsReady());
	}
}
