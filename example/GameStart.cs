// The host's part that Unity plays in the real game: the paths, the prefabs and the scenes of the build.
using UnityEngine;

public static class GameStart
{
	// autoPlay: the level scenes' autoplay box ticked (a level scene started on its own plays its default level with every hint placed)
	public static void Register(string dataPath, string saveFolder, bool autoPlay = false)
	{
		EngineHost.SetPaths(dataPath, saveFolder);
		Prefabs.Register();
		EngineHost.RegisterScene("CampaignScene", CampaignSceneBuilder.Build);
		EngineHost.RegisterScene("CampaignLevelScene", () => LevelSceneBuilder.BuildCampaignLevelScene(autoPlay));
		EngineHost.RegisterScene("CommunityLevelCreateScene", CommunitySceneBuilder.BuildCreateScene);
		EngineHost.RegisterScene("CommunityLevelSolveScene", () => CommunitySceneBuilder.BuildSolveScene(autoPlay));
	}
}
