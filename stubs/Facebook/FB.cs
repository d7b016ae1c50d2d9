// Stand-in for the Facebook SDK for Unity 7.x (Facebook.Unity): a sign-in service is not rebuilt. Logging in gives a local user, no network is used.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
		string RequestID { get; }
		IEnumerable<string> To { get; }
	}

	// The stand-in's answer to a call.
	class Result : ILoginResult, IGraphResult, IAppRequestResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public string RequestID { get; set; }
		public IEnumerable<string> To { get; set; }
	}

	// Not part of the SDK: a Facebook account as the stand-in knows it.
	public class LocalFacebookUser
	{
		public string Id;
		public string Name;
		public string Email;

		public LocalFacebookUser(string id, string name, string email)
		{
			Id = id;
			Name = name;
			Email = email;
		}
	}

	public sealed class FB
	{
		// Not part of the SDK: the stand-in's settings, for the host and tests.
		// The account that logging in gives.
		public static LocalFacebookUser LocalUser = new LocalFacebookUser("10000000000001", "Local Player", "player@localhost");
		// The local user's friends who play the game: none unless a test adds some.
		public static List<LocalFacebookUser> TestFriends = new List<LocalFacebookUser>();

		static long lastRequestID = 100000000000000;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		public static void Init()
		{
			IsInitialized = true;
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
		}

		// The local user accepts at once and grants every permission asked for.
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			IsLoggedIn = true;
			callback(new Result());
		}

		// Answers "/me" (the local user) and "/me/friends" (the friends who play); the query's fields are not looked at.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			string path = query.Split('?')[0];
			if (!IsLoggedIn) {
				callback(new Result { Error = "An active access token must be used to query information about the current user." });
			} else if (path == "/me") {
				Dictionary<string, object> me = new Dictionary<string, object>();
				me["id"] = LocalUser.Id;
				me["name"] = LocalUser.Name;
				me["email"] = LocalUser.Email;
				callback(new Result { ResultDictionary = me });
			} else if (path == "/me/friends") {
				List<object> data = new List<object>();
				foreach (LocalFacebookUser friend in TestFriends) {
					Dictionary<string, object> entry = new Dictionary<string, object>();
					entry["id"] = friend.Id;
					entry["name"] = friend.Name;
					data.Add(entry);
				}
				Dictionary<string, object> friends = new Dictionary<string, object>();
				friends["data"] = data;
				callback(new Result { ResultDictionary = friends });
			} else {
				callback(new Result { Error = "Unknown path components: " + path });
			}
		}

		// There is no request dialog: the request goes to every friend who plays; with none, the dialog is cancelled.
		public static void AppRequest(string message, FacebookDelegate<IAppRequestResult> callback)
		{
			if (!IsLoggedIn) {
				callback(new Result { Error = "The user is not logged in." });
				return;
			}
			if (TestFriends.Count == 0) {
				callback(new Result { Cancelled = true });
				return;
			}
			List<string> to = new List<string>();
			foreach (LocalFacebookUser friend in TestFriends) {
				to.Add(friend.Id);
			}
			lastRequestID++;
			callback(new Result { RequestID = lastRequestID.ToString(), To = to });
		}
	}
}
