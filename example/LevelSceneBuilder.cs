// The host's part: placeholder, being written.
public static class LevelSceneBuilder
{
	public static void BuildCampaignLevelScene() { }
}
