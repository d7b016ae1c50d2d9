/*
 * Holds a player's score for a level, read from the JSON "score" number and cast to int.
 */
using UnityEngine;

public class LevelPlayerStatistics {

	public readonly int PlayerScore;
	
	public LevelPlayerStatistics(int PlayerScore) {
		this.PlayerScore = PlayerScore;
	}

	public static LevelPlayerStatistics FromJSON(JSONObject JSONObject) {
		int score = (int) JSONObject["score"].n;
		return new LevelPlayerStatistics(score);
	}
}
