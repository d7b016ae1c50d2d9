// The host's part that Unity plays in the real game: the project's settings, the paths, the prefabs and the scenes of the build.
using UnityEngine;

public static class GameStart
{
	// The project's layers and 2D physics settings: the element controls have a layer of their own, and the level's background
	// (it catches the touches no element takes) is on Ignore Raycast, out of the default queries; neither touches any layer
	public const int ElementControlsLayer = 12;
	public static readonly int BackgroundLayer = LayerMask.NameToLayer("Ignore Raycast");

	// autoPlay: the level scenes' autoplay box ticked (a level scene started on its own plays its default level with every hint placed)
	public static void Register(string dataPath, string saveFolder, bool autoPlay = false)
	{
		for (int layer = 0; layer < 32; layer++) {
			Physics2D.IgnoreLayerCollision(ElementControlsLayer, layer);
			Physics2D.IgnoreLayerCollision(BackgroundLayer, layer);
		}
		EngineHost.SetPaths(dataPath, saveFolder);
		Prefabs.Register();
		EngineHost.RegisterScene("CampaignScene", CampaignSceneBuilder.Build);
		EngineHost.RegisterScene("CampaignLevelScene", () => LevelSceneBuilder.BuildCampaignLevelScene(autoPlay));
		EngineHost.RegisterScene("CommunityLevelCreateScene", CommunitySceneBuilder.BuildCreateScene);
		EngineHost.RegisterScene("CommunityLevelSolveScene", () => CommunitySceneBuilder.BuildSolveScene(autoPlay));
	}
}
