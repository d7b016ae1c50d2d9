using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(BetterToggle))]
public class CreatedLevelEntry : MonoBehaviour {
	public Text likesText;
	public Text playsText;

	public bool IsLiveLevel { get; private set; }
	public LevelJSONObject LiveLevelJSONObject { get; private set; }
	public Level LocalLevel { get; private set; }

	public void SetLiveLevel(LevelJSONObject levelJSONObject) {
		IsLiveLevel = true;
		LiveLevelJSONObject = levelJSONObject;

		Player player = Singleton<Player>.Instance;
		string levelIdentifier = levelJSONObject.backendIdentifier;
		CommunityLiveLevelResults results = player.GetLevelCommunityResults(levelIdentifier);
		likesText.text = results.Likes.ToString();
		playsText.text = results.NumTimesPlayed.ToString();

		// the likes gained since the last time are collected as soon as the level is shown
		player.RewardForCreatedCommunityLevel(player.GetUncollectedRewardFoCommunityLevel(levelIdentifier), levelIdentifier);
	}

	public void SetLocalLevel(Level level) {
		IsLiveLevel = false;
		LocalLevel = level;

		// not uploaded yet: nobody has liked or played it
		likesText.text = "0";
		playsText.text = "0";
	}
}
