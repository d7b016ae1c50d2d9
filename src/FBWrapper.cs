/*
 * Wraps the Facebook SDK as a scene singleton: Awake starts initialization, and LogIn waits for
 * it, then asks for the read permissions and reports the outcome through OnLoginCompletedEvent or
 * OnLoginFailedEvent. GetCurrentFBUser and GetFriendsWithGameInstalled run Graph API queries as
 * Coroutine<T>; the caller yields on its coroutine field, then reads Value, which is null after a
 * failed query. Each SDK call hands its answer to a callback, and the routines poll once per frame
 * until that callback has stored the answer. InviteFriends opens an app request, and a sent one is
 * passed on as an FBInviteRequest through OnInviteRequestEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;

// The game's wrapper of the Facebook SDK: log in, the current user, the friends who play and invites.
public class FBWrapper : Singleton<FBWrapper> {

	/// <summary>
	/// Email is null when the answer has no "email" key, as with the friends query, which asks only
	/// for id and name.
	/// </summary>
	public class FBUser {
		public string ID;
		public string Name;
		public string Email;
	}

	public class FBInviteRequest {
		// The recipients' user ids as a JSON array
		public string toUserIDsJSONString;
		public string ID;
	}

	[Serializable]
	public class FBInviteRequestEvent : UnityEvent<FBInviteRequest> {}

	public UnityEvent OnLoginCompletedEvent = new UnityEvent();
	public UnityEvent OnLoginFailedEvent = new UnityEvent();
	public FBInviteRequestEvent OnInviteRequestEvent = new FBInviteRequestEvent();

	/// <summary>
	/// Sent with every login; "user_friends" is what the friends query needs.
	/// </summary>
	static readonly string[] readPermissions = { "public_profile", "email", "user_friends" };

	private void Awake() {
		if (!FB.IsInitialized) {
			FB.Init();
		}
	}

	public Coroutine LogIn() {
		return StartCoroutine(LogInRoutine());
	}

	private IEnumerator LogInRoutine() {
		// Awake may have started FB.Init without it having finished, so login waits for it one
		// frame at a time.
		while (!FB.IsInitialized) {
			yield return null;
		}

		ILoginResult loginResult = null;
		// The callback may run at once or on a later frame; the loop below covers both, since
		// loginResult stays null until the callback has run.
		FB.LogInWithReadPermissions(readPermissions, (ILoginResult result) => { loginResult = result; });
		while (loginResult == null) {
			yield return null;
		}

		// All three must hold: logged in, no error and not cancelled; anything else counts as a
		// failure.
		if (FB.IsLoggedIn && string.IsNullOrEmpty(loginResult.Error) && !loginResult.Cancelled) {
			AGLog.sLog(AGLog.Topic.Facebook, "Logged in");
			OnLoginCompletedEvent.Invoke();
		} else {
			AGLog.sLogError(AGLog.Topic.Facebook, "Login failed: " + (loginResult.Cancelled ? "cancelled" : loginResult.Error));
			OnLoginFailedEvent.Invoke();
		}
	}

	// Value is null when the user could not be read
	public Coroutine<FBUser> GetCurrentFBUser() {
		// The routine yields its FBUser as the last step; Coroutine<FBUser> keeps it as Value
		// instead of handing it to Unity.
		return this.StartCoroutine<FBUser>(GetCurrentFBUserRoutine());
	}

	private IEnumerator GetCurrentFBUserRoutine() {
		IGraphResult graphResult = null;
		FB.API("/me?fields=id,name,email", HttpMethod.GET, (IGraphResult result) => { graphResult = result; });
		while (graphResult == null) {
			yield return null;
		}

		if (!string.IsNullOrEmpty(graphResult.Error)) {
			AGLog.sLogError(AGLog.Topic.Facebook, "Reading the user failed: " + graphResult.Error);
			// Ends without yielding a user, so Value stays null.
			yield break;
		}
		// The dictionary must hold "id" and "name" as strings, or the casts in
		// FBUserFromDictionary throw.
		yield return FBUserFromDictionary(graphResult.ResultDictionary);
	}

	// Value is null when the friends could not be read
	public Coroutine<List<FBUser>> GetFriendsWithGameInstalled() {
		return this.StartCoroutine<List<FBUser>>(GetFriendsWithGameInstalledRoutine());
	}

	private IEnumerator GetFriendsWithGameInstalledRoutine() {
		// The Graph API lists only the friends who use the app too
		IGraphResult graphResult = null;
		FB.API("/me/friends?fields=id,name", HttpMethod.GET, (IGraphResult result) => { graphResult = result; });
		while (graphResult == null) {
			yield return null;
		}

		if (!string.IsNullOrEmpty(graphResult.Error)) {
			AGLog.sLogError(AGLog.Topic.Facebook, "Reading the friends failed: " + graphResult.Error);
			yield break;
		}

		List<FBUser> friends = new List<FBUser>();
		// The answer's "data" entry is a list with one dictionary per friend.
		foreach (object friend in (List<object>)graphResult.ResultDictionary["data"]) {
			friends.Add(FBUserFromDictionary((IDictionary<string, object>)friend));
		}
		// An empty list means no friend plays, while null (from the error case) means the query
		// failed.
		yield return friends;
	}

	private FBUser FBUserFromDictionary(IDictionary<string, object> dictionary) {
		object email;
		// TryGetValue leaves email null when the key is missing, so no exception is thrown for
		// users without one.
		dictionary.TryGetValue("email", out email);

		FBUser user = new FBUser();
		user.ID = (string)dictionary["id"];
		user.Name = (string)dictionary["name"];
		user.Email = (string)email;
		return user;
	}

	// Lets the player invite friends to the game; a sent invite raises OnInviteRequestEvent
	public void InviteFriends(string message) {
		FB.AppRequest(message, callback: HandleAppRequestResult);
	}

	private void HandleAppRequestResult(IAppRequestResult result) {
		// A cancelled or failed invite is only logged; no event is raised.
		if (result.Cancelled || !string.IsNullOrEmpty(result.Error)) {
			AGLog.sLog(AGLog.Topic.Facebook, "Invite not sent: " + (result.Cancelled ? "cancelled" : result.Error));
			return;
		}

		FBInviteRequest inviteRequest = new FBInviteRequest();
		inviteRequest.ID = result.RequestID;
		// Recipient ids "12" and "34" become the JSON text ["12","34"].
		inviteRequest.toUserIDsJSONString = Json.Serialize(new List<string>(result.To));
		OnInviteRequestEvent.Invoke(inviteRequest);
	}
}
