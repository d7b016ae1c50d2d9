// The host's part: placeholder, being written.
public static class Prefabs
{
	public static void Register() { }
}
