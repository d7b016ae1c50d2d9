// The host's part that Unity plays in the real game: the paths, the prefabs and the scenes of the build.
using UnityEngine;

public static class GameStart
{
	public static void Register(string dataPath, string saveFolder)
	{
		EngineHost.SetPaths(dataPath, saveFolder);
		Prefabs.Register();
		EngineHost.RegisterScene("CampaignScene", CampaignSceneBuilder.Build);
		EngineHost.RegisterScene("CampaignLevelScene", LevelSceneBuilder.BuildCampaignLevelScene);
		EngineHost.RegisterScene("CommunityLevelCreateScene", CommunitySceneBuilder.BuildCreateScene);
		EngineHost.RegisterScene("CommunityLevelSolveScene", CommunitySceneBuilder.BuildSolveScene);
	}
}
