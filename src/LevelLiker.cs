/*
 * Sends a like or dislike for the level currently loaded in the scene's LevelManager. It posts the
 * level and player ids as a form and only logs the response. The coroutine destroys the whole
 * GameObject when it finishes, so the component is used once.
 */
using UnityEngine;
using System.Collections;

public class LevelLiker : MonoBehaviour {
	
	public void LikeCurrentLevel()
	{
		LevelManager levelManager = FindObjectOfType<LevelManager>();
		StartCoroutine( DoLikeOrDislikeLevel( levelManager.CurrentLevel, Player.Instance, GameConfig.Instance.ServerLikeLevelURL ) );
	}

	public void DislikeCurrentLevel()
	{
		LevelManager levelManager = FindObjectOfType<LevelManager>();
		StartCoroutine( DoLikeOrDislikeLevel( levelManager.CurrentLevel, Player.Instance, GameConfig.Instance.ServerDislikeLevelURL ) );
	}
	
	private IEnumerator DoLikeOrDislikeLevel( Level level, Player player, string url )
	{
		// This keeps the object alive through a scene change so the request can finish.
		DontDestroyOnLoad( gameObject );

		WWWForm form = new WWWForm();
		form.AddLevelId( level );
		form.AddPlayerId( player );

		WWW www = new WWW(url, form);
		yield return www;
		
		AGLog.Instance.Log ( "DoLikeOrDislikeLevel : " + url );
		if (!string.IsNullOrEmpty( www.error )) 
		{
			AGLog.Instance.LogError ( "LikeLevel www error : " + www.error );
		}
		else
		{
			AGLog.Instance.Log ( "LikeLevel www text : " + www.text );
		}

		Destroy( gameObject );
	}

}
