/*
 * Button that plays a rewarded video ad. The player gets the configured gem reward only if the ad
 * finishes. Analytics records the ad as finished or as cancelled. The button then stays visible
 * only while another ad is ready.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

[RequireComponent(typeof(Button))]
public class WatchVideoToEarnCoinsButton : MonoBehaviour {
	public Button button;
	public Text rewardAmountText;
	public string rewardAmountPrefix = "+";
	
	void Start() {
		// With the default prefix and a configured reward of 10, the label reads "+10".
		rewardAmountText.text = rewardAmountPrefix + Singleton<GameConfig>.Instance.gemsRewardOnVideoAdWatched.ToString();
		button.onClick.AddListener(HandleOnButtonClick);
	}

	void HandleOnButtonClick() {
		ShowOptions options = new ShowOptions();
		options.resultCallback = (result) => {
			if (result == ShowResult.Finished) {
				Singleton<Player>.Instance.Reward(PlayerReward.WithGems(Singleton<GameConfig>.Instance.gemsRewardOnVideoAdWatched, PlayerReward.Origin.WatchedVideoAd));
				Singleton<AnalyticsTracker>.Instance.OnVideoAdFinished();
			}
			else {
				Singleton<AnalyticsTracker>.Instance.OnVideoAdCancelled();
			}

			UpdateStatus();
		};

		// A null placement id asks the Unity Ads SDK for its default placement.
		Advertisement.Show(null, options);
	}

	void UpdateStatus() {
		gameObject.SetActive(Advertisement.IsReady());
	}
}
