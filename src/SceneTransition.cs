// What the last scene change carries to the new scene: the level to play and who created it.
public class SceneTransition {
	public Level Level { get; set; }
	public GamePlayer Player { get; set; }

	public void ClearData() {
		Level = null;
		Player = null;
	}
}
