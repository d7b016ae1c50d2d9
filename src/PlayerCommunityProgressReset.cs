/*
 * Asks the server to reset the current player's solved community levels by posting the player id
 * once, and logs the result without retrying.
 */
using UnityEngine;
using System.Collections;

public class PlayerCommunityProgressReset : MonoBehaviour {

	public void ResetAllSolvedLevels() {
		StartCoroutine(ResetAllSolvedLevelsEnumerator());
	}

	/// <summary>
	/// Public, so callers can also run it and yield on it themselves.
	/// </summary>
	public IEnumerator ResetAllSolvedLevelsEnumerator() {
		WWWForm form = new WWWForm();
		form.AddPlayerId(Singleton<Player>.Instance);
		WWW www = new WWW(Singleton<GameConfig>.Instance.ServerResetPlayerCommunityProgressURL, form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
			Singleton<AGLog>.Instance.LogError("ResetAllSolvedLevelsEnumerator error : " + www.error);		
		}else {
			Singleton<AGLog>.Instance.Log("Player community progress sucessfully reset");
		}
	}
}
