/*
 * Loads the levels a player created in a portal from the portal's local directory, one level per
 * .bytes file, and skips any file for which Level.FromPath returns null.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class CreatedLocalLevelsGetter : MonoBehaviour
{
	public Level[] GetLevelsCreatedByPlayer(Player player, MultiplayerPortal portal)
	{
		List<Level> levels = new List<Level>();
		// we fetch the file paths on disk
		string[] levelPaths = AllCreatedLevelPathsInPortal( portal );

		for ( int levelIndex = 0; levelIndex < levelPaths.Length; levelIndex++ )
		{
			Level level = Level.FromPath ( levelPaths[levelIndex] );
			if (level == null) continue;
			levels.Add( level );
		}

		return levels.ToArray();
	}

	public static string[] AllCreatedLevelPathsInPortal( MultiplayerPortal portal )
	{
		string levelDirectory = GameConfig.Instance.GetLocalCommunityLevelPathsForPortal( portal );
		// Only the top directory is searched, and Directory.GetFiles does not guarantee any file
		// order.
		return Directory.GetFiles( levelDirectory, "*.bytes" );
	}

}
