/*
 * Extension helpers that put named fields on a WWWForm for backend requests. The fields cover ids
 * for the player, level, portal, message and Facebook user, plus push token, gem count, a solve
 * attempt's statistics, and the friends list. Most helpers add one field each.
 * AddLevelSolveAttempt composes several of them into one form.
 */
using UnityEngine;
using System.Collections.Generic;
using FBUser = FBWrapper.FBUser;

public static class WWWFormExtensions {
	public static void AddPlayerId(this WWWForm form, Player player) {
		form.AddField("playerId", player.BackendId);
	}

	public static void AddLevelId(this WWWForm form, Level level) {
		// Exactly one level key is sent: the campaign identifier when it is non-empty, otherwise
		// the backend identifier under "levelId".
		if(!string.IsNullOrEmpty(level.campaignIdentifier)) {
			form.AddField("levelCampaignIdentifier", level.campaignIdentifier);
		}
		else {
			form.AddField("levelId", level.backendIdentifier);
		}
	}
	
	public static void AddLevelId(this WWWForm form, LevelJSONObject levelJSONObject) {
		form.AddField("levelId", levelJSONObject.backendIdentifier);
	}

	/// <summary>
	/// Adds the player id and the level id through the helpers above, then one field per statistic.
	/// </summary>
	public static void AddLevelSolveAttempt(this WWWForm form, LevelSolveAttempt levelSolveAttempt) {
		AddPlayerId(form, levelSolveAttempt.player);
		Level level = levelSolveAttempt.level;
		AddLevelId(form, level);

		form.AddField("secondsTook", levelSolveAttempt.secondsTook);
		form.AddField("numTries", levelSolveAttempt.numTries);
		form.AddField("secondsInPlayMode", levelSolveAttempt.secondsInPlayMode);
		form.AddField("numElementsUsed", levelSolveAttempt.numElementsUsed);
		form.AddField("numHintsUsed", levelSolveAttempt.numHintsUsed);
		form.AddField("maxElementsToUse", levelSolveAttempt.maxElementsToUse);
		// The flag is sent as 1 or 0 rather than as text.
		form.AddField("solved", levelSolveAttempt.solved ? 1 : 0);
	}

	public static void AddPortalId(this WWWForm form, MultiplayerPortal portal) {
		form.AddField("portalId", portal.Id);
	}
	
	public static void AddFBUserId(this WWWForm form, FBUser user) {
		form.AddField("FBUserId", user.ID);
	}
	
	public static void AddFBUserName(this WWWForm form, FBUser user) {
		form.AddField("FBUserName", user.Name);
	}

	public static void AddNumGems(this WWWForm form, Player player) {
		// The total is sent as its decimal string.
		form.AddField("numGems", player.GetTotalCollectedGems().ToString());
	}

	public static void AddMessageId(this WWWForm form, Message message) {
		form.AddField("messageId", message.BackendID);	
	}

	public static void AddPushToken(this WWWForm form, string pushToken) {
		form.AddField("pushToken", pushToken);	
	}

	public static void AddFBFriends(this WWWForm form, List<FBUser> friends) {
		form.AddList<FBUser>("fbFriendsUserIds", friends, (FBUser friend) => {
			// Each friend id is wrapped in double quotes, so ids 12 and 34 become the field value
			// ["12","34"].
			return "\"" + friend.ID + "\"";
		});
	}

	/// <summary>
	/// Serializes the list into one bracketed, comma-separated string and sends it as a single
	/// field. An empty list gives "[]".
	/// </summary>
	public static void AddList<T>(this WWWForm form, string key, List<T> objects, System.Func<T, string> GetStringFromObject) {
		string arrayString = "[";
		for (int i = 0; i < objects.Count; i++) {
			arrayString += GetStringFromObject(objects[i]);
			// A comma goes after every element except the last, so no trailing comma appears
			// before "]".
			if (i < objects.Count - 1) {
				arrayString += ",";
			}
		}
		arrayString += "]";

		form.AddField(key, arrayString);
	}

	public static void AddFBEmail(this WWWForm form, FBUser user) {
		form.AddField("email", user.Email);
	}

	public static void AddOpenUDID(this WWWForm form, string openUDID) {
		form.AddField("openUDID", openUDID);
	}

	public static void AddLastCompletedLevel(this WWWForm form, Player player) {
		// The field is left out entirely when there is no last completed level.
		if(player.LastCompletedLevelName != null) {
			form.AddField("lastCompletedLevelName", player.LastCompletedLevelName);
		}
	}
}
