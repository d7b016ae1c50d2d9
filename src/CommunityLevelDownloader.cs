/*
 * Fetches community levels from the server and exposes the outcome through Level and Error:
 * callers yield the returned Coroutine, then read both. A set Error means the request failed, and
 * both null after a random fetch means the server returned no levels. Random requests draw from a
 * cached batch, removing each pick, and a new batch is fetched once it is drained or the portal or
 * creator changes.
 */
using System.Collections;
using UnityEngine;

using Vexe.Runtime.Types;

[Prefab("Singletons")]
public class CommunityLevelDownloader : Singleton<CommunityLevelDownloader>
{
	public Level Level { get; private set; }
	public string Error { get; private set; }

	private MultiplayerPortal lastPortal;
	private GamePlayer lastCreatedByPlayer;

	[Show]
	private LevelArrayJsonObject levelArray = null;

	public void ClearCache()
	{
		levelArray = null;
	}
	public Coroutine GetRandomCommunityLevel(MultiplayerPortal portal, GamePlayer createdByPlayer )
	{
		// The cached batch was fetched for one portal and creator, so it is dropped when either
		// one differs.
		if ( lastPortal != portal || lastCreatedByPlayer != createdByPlayer )
		{
			ClearCache();
		}

		lastPortal = portal;
		lastCreatedByPlayer = createdByPlayer;


		Coroutine coroutine = StartCoroutine( GetRandomCommunityLevelEnumerator( portal, createdByPlayer ) );

		return coroutine;
	}

	public Coroutine GetCommunityLevelWithBackendId(string backendId)
	{
		Coroutine coroutine = StartCoroutine( GetCommunityLevelWithBackendIdEnumerator( backendId ) );
		
		return coroutine;
	}
	
	[Show]
	private IEnumerator GetCommunityLevelWithBackendIdEnumerator(string backendId)
	{
		AGWWW request = new AGWWW( GameConfig.Instance.ServerSingleLevelURL  + backendId);
		Coroutine<JSONObject> routine = request.PerformAndParseJSON(this);
		yield return routine.coroutine;

		if ( !string.IsNullOrEmpty( request.error ) )
		{
			Level = null;
			Error = request.error;
			yield break;
		}

		LevelJSONObject levelJsonObject = new LevelJSONObject(routine.Value);
		
		// we need to fetch the level asset && the image data
		IEnumerator getLevelFromJsonObjectEnumerator = Level.FromJSONObject ( levelJsonObject );
		yield return StartCoroutine( getLevelFromJsonObjectEnumerator );

		// The finished enumerator's Current still holds its last yielded value, which is the Level
		// or an error string.
		ProcessLevelFetchEnumerator ( getLevelFromJsonObjectEnumerator );
	}

	[Show]
	private IEnumerator GetRandomCommunityLevelEnumerator( MultiplayerPortal portal, GamePlayer createdBy = null )
	{
		if (levelArray == null || levelArray.IsEmpty)
		{
			WWW request = new WWW ( WWWURLBuilder.Get (GameConfig.Instance.ServerRandomLevelURL, Player.Instance, portal, createdBy ));
			AGLog.Instance.Log ("URL " + request.url);
			yield return request;
			
			
			if ( !string.IsNullOrEmpty( request.error ) )
			{
				// return error and cancel this request
				Level = null;
				Error = request.error;
				AGLog.Instance.LogError( "Get Random Level from server error " + Error );
				yield break;
			}
			
			levelArray = new LevelArrayJsonObject(request.text);
			AGLog.Instance.Log( "Fetched " + levelArray.Count + " levels from server" );
		}

		if ( levelArray.IsEmpty )
		{
			// returned nothing..
			Level = null;
			Error = null;
		}
		else
		{
			IEnumerator enumerator = GetRandomCommunityLevelFromArray();
			// Stepping the enumerator here, rather than starting it as a coroutine, keeps its
			// Current readable afterwards, and each value is passed up for Unity to wait on.
			while (enumerator.MoveNext()) {
				yield return enumerator.Current;
			}
			ProcessLevelFetchEnumerator ( enumerator );

		}
	}


	private void ProcessLevelFetchEnumerator( IEnumerator enumerator )
	{
		// Any other type leaves Level and Error unchanged.
		if ( enumerator.Current.GetType() == typeof(Level) )
		{
			Level = (Level) enumerator.Current;
			Error = null;
		}
		else if ( enumerator.Current.GetType() == typeof(string) )
		{
			Error = (string) enumerator.Current;
			Level = null;
		}
	}

	private IEnumerator GetRandomCommunityLevelFromArray()
	{
		AGLog.Instance.Log ( "GetRandomCommunityLevelFromArray" );

		// The int upper bound is exclusive, so with 3 cached levels the index is 0, 1 or 2.
		int randomIndex = Random.Range( 0, levelArray.Count );
		LevelJSONObject levelJsonObject = levelArray.GetAndRemove( randomIndex );
		if ( levelArray.IsEmpty )
		{
			levelArray = null;
		}

		// we need to fetch the level asset && the image data
		IEnumerator getLevelFromJsonObjectEnumerator = Level.FromJSONObject( levelJsonObject );
		yield return StartCoroutine( getLevelFromJsonObjectEnumerator );

		// Re-yielding the result makes it this enumerator's last Current, which
		// ProcessLevelFetchEnumerator reads.
		yield return getLevelFromJsonObjectEnumerator.Current;
	}
}
