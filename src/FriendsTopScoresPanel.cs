/*
 * Fills a text with the best scores of the player and their friends in one level, fetched from the
 * server and shown one row each.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

// Lists the best scores of the player's friends (and the player) in a level
public class FriendsTopScoresPanel : MonoBehaviour
{
	public Text scoresText;

	public void Show(Level level)
	{
		StartCoroutine(ShowRoutine(level));
	}

	IEnumerator ShowRoutine(Level level)
	{
		Player player = Singleton<Player>.Instance;
		// Without a backend id there is nothing to send, so no request is made.
		if (!player.ExistsInBackend())
		{
			scoresText.text = "Connect your internet to compare your score with your friends!";
			yield break;
		}

		scoresText.text = "Loading friends' scores";

		WWWForm form = new WWWForm();
		form.AddPlayerId(player);
		form.AddLevelId(level);

		AGWWW request = new AGWWW(Singleton<GameConfig>.Instance.ServerPlayerFriendsTopScoresForLevelURL, form);
		Coroutine<JSONObject> routine = request.PerformAndParseJSON(this);
		// Routine.Value is read only after this wait has ended.
		yield return routine.coroutine;

		JSONObject scoresJSON = routine.Value;
		// Null covers a failed request or unreadable JSON; a non-array answer has no list, and
		// both show the connection message.
		if (scoresJSON == null || scoresJSON.list == null)
		{
			scoresText.text = "Connect your internet to compare your score with your friends!";
			yield break;
		}

		List<string> rows = new List<string>();
		for (int i = 0; i < scoresJSON.list.Count; i++)
		{
			JSONObject scoreJSON = scoresJSON.list[i];
			// A row is the name, two spaces and the score cut to an int, such as "Ann  12" for
			// 12.7.
			rows.Add(scoreJSON["name"].str + "  " + ((int)scoreJSON["score"].n).ToString());
		}
		scoresText.text = string.Join("\n", rows.ToArray());
	}
}
