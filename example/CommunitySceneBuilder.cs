// The host's part: placeholder, being written.
public static class CommunitySceneBuilder
{
	public static void BuildCreateScene() { }
	public static void BuildSolveScene() { }
}
