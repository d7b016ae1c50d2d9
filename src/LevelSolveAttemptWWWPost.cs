/*
 * Posts a level solve attempt as a form to the configured server URL and retries on error with
 * growing waits. The returned Coroutine lets callers yield until the post succeeds or all tries
 * are used.
 */
using UnityEngine;
using System.Collections;

public class LevelSolveAttemptWWWPost : MonoBehaviour {


	public Coroutine SendToServer(LevelSolveAttempt levelSolveAttempt) {
		 Coroutine coroutine = StartCoroutine(SendToServerEnumerator(levelSolveAttempt));
		return coroutine;
	}

	/// <summary>
	/// Allows up to four attempts, waiting 2, 4, 8 and then 16 seconds after each failure. Even the
	/// fourth failure waits before the loop ends.
	/// </summary>
	IEnumerator SendToServerEnumerator(LevelSolveAttempt levelSolveAttempt) {
		int numberOfTries = 4;
		float waitTime = 2.0f;
		while (numberOfTries > 0) {
			var form = new WWWForm();
			form.AddLevelSolveAttempt(levelSolveAttempt);
			
			WWW www = new WWW(Singleton<GameConfig>.Instance.ServerAddLevelSolveResultURL, form);
			
			Singleton<AGLog>.Instance.Log("Sending level solve attempt to url " + www.url);
			yield return www;
			if (!string.IsNullOrEmpty(www.error)) {
				Singleton<AGLog>.Instance.LogError("Level solved attempt post error : " + www.error);
				yield return new WaitForSeconds(waitTime);
				numberOfTries--;
				waitTime *= 2.0f;
			}else {
				Singleton<AGLog>.Instance.Log("Level solved attempt post message : " + www.text);
				yield break;
			}
		}
	}

}
