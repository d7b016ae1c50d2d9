/*
 * Makes a Button's existing click actions run only after a video ad has been watched to the end.
 * On the first Update it sets the button's onClick event aside and installs a new one. That new
 * one reports the request to AnalyticsTracker and shows an ad. The ad callback invokes the saved
 * event only when the result is Finished.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class VideoAdLockedButton : MonoBehaviour {
	private Button.ButtonClickedEvent originalOnClickedEvent;
	private bool injectedConditionalInvoke = false;
	
	void InjectConditionalInvoke() {
		var button = GetComponent<Button>();
		originalOnClickedEvent = button.onClick;
		// Listeners added to onClick after this swap go to the new event and run without an ad.
		button.onClick = new Button.ButtonClickedEvent();
		button.onClick.AddListener(HandleOnButtonClicked);
	}
	
	void Update () {
		if (!injectedConditionalInvoke) {
			InjectConditionalInvoke();
			injectedConditionalInvoke = true;
		}
	}

	/// <summary>
	/// will be called as soon as you click on the Button
	/// </summary>
	void HandleOnButtonClicked() {
		Singleton<AnalyticsTracker>.Instance.OnVideoAdRequested();
		ShowAdvertisement();
	}
	
	void ShowAdvertisement() {
		ShowOptions options = new ShowOptions();
		options.resultCallback = result => {
			if (result == ShowResult.Finished) {
				//wohoow reward the user
				originalOnClickedEvent.Invoke();
				Singleton<AnalyticsTracker>.Instance.OnVideoAdFinished();
			}
			else {
				Singleton<AnalyticsTracker>.Instance.OnVideoAdCancelled();
			}
		};

		Advertisement.Show(null, options);
	}
}
