
/// <summary>
/// Holds a player as the server describes them and tells whether that is the player on this device.
/// </summary>
public class GamePlayer
{
	public string BackendId { get; private set; }
	public string LastCompletedLevelName { get; private set; }
	public string PictureURL { get; private set; }

	public bool IsCurrentPlayer
	{
		get
		{
			Player currentPlayer = Singleton<Player>.Instance;
			// False whenever the local player has no backend id, even if both ids match.
			return currentPlayer.ExistsInBackend() && currentPlayer.BackendId == BackendId;
		}
	}

	public static GamePlayer FromJSONObject( JSONObject jsonObject )
	{
		GamePlayer player = new GamePlayer();
		player.BackendId = jsonObject["id"].str;
		JSONObject lastCompletedLevelName = jsonObject["lastCompletedLevelName"];
		// A missing name becomes "", while a missing picture stays null, which
		// RawImage.LoadFromURL skips without a request.
		player.LastCompletedLevelName = lastCompletedLevelName != null ? lastCompletedLevelName.str : "";
		JSONObject pictureURL = jsonObject["pictureURL"];
		player.PictureURL = pictureURL != null ? pictureURL.str : null;
		return player;
	}
}
