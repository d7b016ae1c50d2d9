// Backend sync: progress and coins reach the server, the OpenUDID is acknowledged once, the push permission popup's "Yes!" sends the push token, the answer is kept.
using UnityEngine;
using Xunit;

public class BackendSyncTests : GameTest
{
	[Fact]
	public void ProgressReachesTheServerTheUdidIsAcknowledgedAndThePushAnswerIsKept()
	{
		string id = LoadMapAndRegister();
		// The 2 passed with level1 comes back as numGems once the sync has uploaded it; the server
		// is asked again after every 60 frames.
		Frames(400); // the sync loop runs once the player exists
		Player.Instance.FinishedCampaignLevel(Named<WorldMapSPLevelMark>("level1").Level, 2);
		Until(() => { Frames(60); JSONObject player = Server("/Player/WithID", "playerId", id); return player["numGems"] != null && player["numGems"].n == 2; }, 30);
		Assert.Equal("level1", Server("/Player/WithID", "playerId", id)["lastCompletedLevelName"].str);
		string udid = Singleton<AppSalesSDK>.Instance.GetOpenUDID();
		// The acknowledged UDID has to be the one the AppSalesSDK reports for this device.
		Until(() => Player.Instance.AcknowledgedOpenUDID == udid);

		// asked for push notifications (after an upload, as LevelUploader tells the player): "Yes!" sends the device's token, and the answer is kept
		Player.Instance.OnLevelUploaded();
		GenericPopup popup = GenericPopup.Instance;
		Assert.StartsWith("Do you want to receive push notifications?", popup.Title);
		Assert.True(Showing(popup.popup));
		Press(popup.ConfirmButton);
		Assert.True(Showing(popup.popup, "Hide"));
		Until(() => { Frames(60); return Server("/Player/WithID", "playerId", id)["pushToken"] != null; }, 30);
		// The stub's token is 32 random bytes, so its uppercase hex form is 64 characters.
		Assert.Matches("^[0-9A-F]{64}$", Server("/Player/WithID", "playerId", id)["pushToken"].str);
		// A second upload after the answer brings no new question: the popup stays hidden.
		Player.Instance.OnLevelUploaded();
		Assert.True(Showing(popup.popup, "Hide"));

		Frames(70);
		// After the restart both the acknowledged UDID and the push answer are still known, so the
		// next upload asks nothing.
		Restart();
		Assert.Equal(udid, Player.Instance.AcknowledgedOpenUDID);
		Player.Instance.OnLevelUploaded();
		Assert.False(Showing(GenericPopup.Instance.popup));
	}
}
