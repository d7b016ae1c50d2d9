/*
 * Drives the playing of community levels. It shows the loading screen and asks
 * CommunityLevelDownloader for a level. It then either switches to the solve scene with that level
 * or shows an error or no-levels message, and it hides the loading screen in every case. Random
 * play stores the portal and creator, so PlayNextLevel can fetch another level with the same
 * filter.
 */
using UnityEngine;
using System.Collections;

[Prefab("Singletons")]
public class CommunityLevelIterator : Singleton<CommunityLevelIterator>
{
	/// <summary>
	/// This is true only after PlayRandomLevel, so the solve scene can offer a next-level button,
	/// and PlayLevelById sets it back to false.
	/// </summary>
	public bool NextLevelExists { get; private set; }

	public Coroutine<Level> PlayLevelById(string levelId)
	{
		NextLevelExists = false;
		return this.StartCoroutine<Level>( PlayCommunityLevelWithIdRoutine( levelId ) );
	}

	private GamePlayer createdBy = null;
	private MultiplayerPortal currentPortal = null;

	public Coroutine<Level> PlayRandomLevel( MultiplayerPortal inPortal, GamePlayer createdBy = null )
	{
		NextLevelExists = true;
		this.createdBy = createdBy;
		this.currentPortal = inPortal;
		return this.StartCoroutine<Level>( PlayCommunitylevelRoutine() );
	}


	public void PlayNextLevel()
	{
		// This reuses the portal and creator stored by the last PlayRandomLevel call.
		StartCoroutine ( PlayCommunitylevelRoutine () );
	}

	private IEnumerator PlayCommunitylevelRoutine()
	{
		LoadingScreen.Instance.Show ();

		CommunityLevelDownloader levelDownloader = CommunityLevelDownloader.Instance;
		Coroutine routine = levelDownloader.GetRandomCommunityLevel ( currentPortal, createdBy );
		yield return routine;
		
		if (levelDownloader.Error != null) {
			AGLog.Instance.LogError ( levelDownloader.Error );
			MessageOverlay.ShowIternetConnectionProblemsMessage();

			yield return null;
		}
		else if ( levelDownloader.Level != null ) {
			ApplicationManager.Instance.GoToScene ( ApplicationManager.Scene.SolveCommunityLevel, levelDownloader.Level, createdBy );
			yield return levelDownloader.Level;
		}
		else
		{
			MessageOverlay.ShowNoLevelsWereFoundMessage();
		}

		LoadingScreen.Instance.Hide ();

	}

	private IEnumerator PlayCommunityLevelWithIdRoutine( string levelId )
	{
		LoadingScreen.Instance.Show ();
		
		CommunityLevelDownloader levelDownloader = CommunityLevelDownloader.Instance;
		Coroutine routine = levelDownloader.GetCommunityLevelWithBackendId ( levelId );
		yield return routine;

		if (levelDownloader.Error != null) {
			AGLog.Instance.LogError ( levelDownloader.Error );
			MessageOverlay.ShowIternetConnectionProblemsMessage();
			yield return null;
		}
		else {
			// This passes the creator stored by the last PlayRandomLevel call, which is null if no
			// such call was made.
			ApplicationManager.Instance.GoToScene ( ApplicationManager.Scene.SolveCommunityLevel, levelDownloader.Level, createdBy );
			yield return levelDownloader.Level;
		}

		LoadingScreen.Instance.Hide ();
	}

}
