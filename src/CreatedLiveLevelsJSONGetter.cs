/*
 * Downloads the levels a player created in a portal as a JSON array. Callers yield the returned
 * Coroutine, then read JSONArray on success or Error on failure, and JSONArray is null whenever
 * Error is set.
 */
using UnityEngine;
using System.Collections;

public class CreatedLiveLevelsJSONGetter : MonoBehaviour
{
	public LevelArrayJsonObject JSONArray { get; private set; }
	public string Error { get; private set; }

	public Coroutine GetLevelsCreatedByPlayerAsJSON(Player player, MultiplayerPortal portal)
	{
		return StartCoroutine( _GetLevelsCreatedByPlayerAsJSON(player, portal));
	}

	private IEnumerator _GetLevelsCreatedByPlayerAsJSON(Player player, MultiplayerPortal portal)
	{
		string requestURL = WWWURLBuilder.Get(GameConfig.Instance.ServerCreatedLevelsPath, player, portal );
		AGWWW request = new AGWWW (requestURL);
		yield return request.Perform(this);

		if ( !string.IsNullOrEmpty( request.error ) )
		{
			JSONArray = null;
			Error = request.error;
			yield break;
		}

		// This clears an error left by an earlier call.
		Error = null;

		// parse the JSON array
		JSONArray = new LevelArrayJsonObject( request.text );
	}

}
