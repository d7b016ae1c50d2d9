/// <summary>
/// Builds request URLs by appending a playerId query parameter to a base URL, optionally followed
/// by portalId and createdByPlayerId. Values are appended as they are, and a null creator falls
/// back to the player-and-portal form.
/// </summary>
public class WWWURLBuilder
{
	public WWWURLBuilder ()
	{
	}

	public static string Get(string baseURL, Player player) {
		return baseURL + "?playerId="+player.BackendId;
	}

	public static string Get(string baseURL, Player player, MultiplayerPortal portal) {
		return baseURL + "?playerId="+player.BackendId + "&portalId=" + portal.Id;
	}

	public static string Get(string baseURL, Player player, MultiplayerPortal portal, GamePlayer createdByPlayer) {
		if (createdByPlayer == null) {
			return Get (baseURL, player, portal);
		}
		return baseURL + "?playerId="+player.BackendId 
			+ "&portalId=" + portal.Id
			+ "&createdByPlayerId=" + createdByPlayer.BackendId;
	}

	public static string Get(string baseURL, string playerIdentifier) {
		return baseURL + "?playerId="+playerIdentifier;
	}
}
