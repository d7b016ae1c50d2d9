// Facebook: a failed sync reported, log in, the one-time login reward, the sync to /Player/SyncWithFacebook, an invite to /FBInvite/Add.
using System;
using System.IO;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FacebookTests : GameTest
{
	[Fact]
	public void LoginRewardsOnceSyncsTheFacebookIdAndSendsInvites()
	{
		LocalFacebookUser savedUser = FB.LocalUser, friend = new LocalFacebookUser("2" + DateTime.Now.Ticks, "Friend", "friend@localhost");
		FB.LocalUser = new LocalFacebookUser("1" + DateTime.Now.Ticks, "Me", "me@localhost");
		FB.TestFriends.Add(friend);
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		try {
			string me = LoadMapAndRegister();
			Player player = Player.Instance;
			// a sync forced from the debug tools before logging in: the user can't be read, and the login is reported failed
			bool failed = false;
			player.OnFacebookLoginFailedEvent.AddListener(() => failed = true);
			Press(Named<Button>("Force FB Sync"));
			Until(() => failed);

			Press(Named<Button>("Facebook"));
			Until(() => player.IsLoggedInWithFacebook());
			Assert.Equal(GameConfig.Instance.gemsRewardOnFacebookLogin, player.CurrentAmountGems());
			Assert.Equal(FB.LocalUser.Id, Server("/Player/WithID", "playerId", me)["FBUserId"].str);

			// logging in again syncs again but rewards nothing
			bool synced = false;
			player.OnFacebookLoginCompletedEvent.AddListener(() => synced = true);
			Press(Named<Button>("Facebook"));
			Until(() => synced);
			Assert.Equal(GameConfig.Instance.gemsRewardOnFacebookLogin, player.CurrentAmountGems());

			// the invite goes to the friends who play; the player posts it (the server keeps invites unseen: no failure is logged, while an unknown player's is refused)
			FBWrapper.FBInviteRequest sent = null;
			FBWrapper.Instance.OnInviteRequestEvent.AddListener(request => sent = request);
			Console.SetOut(log);
			Press(Named<Button>("Invite friends"));
			Assert.Equal("[\"" + friend.Id + "\"]", sent.toUserIDsJSONString);
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			Until(() => watch.ElapsedMilliseconds > 500);
			Assert.DoesNotContain("FBInvite", log.ToString());
			// the control: as a player the server doesn't know, the same invite is posted and refused
			player.DEBUG_SwitchBackendIdentifier("unknown");
			Press(Named<Button>("Invite friends"));
			Until(() => log.ToString().Contains("/FBInvite/Add : 404"));
		}
		finally {
			Console.SetOut(console);
			FB.LocalUser = savedUser;
			FB.TestFriends.Remove(friend);
			FB.LogOut();
		}
	}
}
