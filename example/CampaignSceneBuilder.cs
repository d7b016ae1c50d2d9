// The host's part: placeholder, being written.
public static class CampaignSceneBuilder
{
	public static void Build() { }
}
