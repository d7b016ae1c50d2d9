// Stand-in for the game's backend (the server behind GameConfig's paths), in memory on http://localhost:1337.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class Program
{
	// dotnet run --project stubs/GameServer -- [--urls http://localhost:1337] [starting-data.json]
	public static void Main(string[] args)
	{
		string urls = GameServerHost.DefaultUrl, startingDataFile = null;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--urls" && i + 1 < args.Length) urls = args[++i];
			else startingDataFile = args[i];
		}
		WebApplication app = GameServerHost.Build(urls, startingDataFile);
		Console.WriteLine("GameServer (backend stand-in) listening on " + urls);
		app.Run();
	}
}

// The tests' start: the same server in this process, once.
public static class GameServerHost
{
	public const string DefaultUrl = "http://localhost:1337";
	static WebApplication running;
	static readonly object startGate = new object();
	static readonly JsonSerializerOptions json = new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

	public static void EnsureStarted(string startingDataFile = null)
	{
		lock (startGate) {
			if (running != null) return;
			running = Build(DefaultUrl, startingDataFile);
			running.StartAsync().GetAwaiter().GetResult();
		}
	}

	public static WebApplication Build(string urls, string startingDataFile)
	{
		WebApplicationBuilder builder = WebApplication.CreateBuilder();
		builder.WebHost.UseUrls(urls);
		builder.Logging.SetMinimumLevel(LogLevel.Warning);
		WebApplication app = builder.Build();
		Store store = new Store(startingDataFile);

		void Post(string path, Func<Fields, object> handle)
		{
			app.MapPost(path, async (HttpContext c) => {
				IFormCollection form = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : null;
				return Answer(store, handle, new Fields { Host = c.Request.Host.Value, Get = k => form == null ? null : form[k].ToString(), Files = form == null ? null : form.Files });
			});
		}
		void Get(string path, Func<Fields, object> handle)
		{
			app.MapGet(path, (HttpContext c) => Answer(store, handle, new Fields {
				Host = c.Request.Host.Value,
				Get = k => c.Request.Query.ContainsKey(k) ? c.Request.Query[k].ToString() : c.Request.RouteValues[k]?.ToString()
			}));
		}

		Post("/Player/CreateNew", f => {
			PlayerRecord player = new PlayerRecord { Id = Store.NewId(), CountryCode = f.Optional("countryCode"), LanguageCode = f.Optional("languageCode"), Platform = f.Optional("platform") };
			store.Players[player.Id] = player;
			return store.PlayerJson(player);
		});
		Post("/Player/WithID", f => store.PlayerJson(store.Player(f.Need("playerId"))));
		Post("/Player/FriendsAndMe", f => store.FriendsAndMe(store.Player(f.Need("playerId"))).Select(store.PlayerJson).ToList());
		Post("/Player/SyncWithFacebook", f => {
			PlayerRecord player = store.Player(f.Need("playerId"));
			List<string> friends;
			try { friends = JsonSerializer.Deserialize<List<string>>(f.Need("fbFriendsUserIds")); }
			catch (JsonException) { throw new Reply(400, "fbFriendsUserIds is not a JSON array of ids"); }
			player.FBUserId = f.Need("FBUserId");
			player.FBUserName = f.Optional("FBUserName");
			player.Email = f.Optional("email");
			player.FriendFBUserIds = friends ?? new List<string>();
			return store.PlayerJson(player);
		});
		Post("/Player/UpdateOpenUDID", f => {
			PlayerRecord player = store.Player(f.Need("playerId"));
			player.OpenUDID = f.Need("openUDID");
			return new { openUDID = player.OpenUDID };
		});
		Post("/Player/UpdateProgress", f => {
			PlayerRecord player = store.Player(f.Need("playerId"));
			long numGems;
			if (!long.TryParse(f.Need("numGems"), out numGems)) throw new Reply(400, "not a number: numGems");
			player.NumGems = numGems;
			player.LastCompletedLevelName = f.Optional("lastCompletedLevelName") ?? player.LastCompletedLevelName;
			return store.PlayerJson(player);
		});
		Post("/Player/UpdatePushToken", f => {
			PlayerRecord player = store.Player(f.Need("playerId"));
			player.PushToken = f.Need("pushToken");
			return store.PlayerJson(player);
		});
		Post("/Player/ResetSolvedLevels", f => {
			store.Player(f.Need("playerId")).SolvedLevelIds.Clear();
			return new { };
		});
		Post("/Player/FriendsTopScoresForLevel", f => {
			PlayerRecord me = store.Player(f.Need("playerId"));
			string levelKey = store.LevelKey(f);
			return store.FriendsAndMe(me)
				.Select(p => new { p, results = store.Results.Where(r => r.PlayerId == p.Id && r.LevelKey == levelKey).ToList() })
				.Where(x => x.results.Count > 0)
				.Select(x => new { playerId = x.p.Id, name = x.p.FBUserName ?? (x.p == me ? "You" : x.p.Id), score = x.results.Max(r => r.Score) })
				.OrderByDescending(x => x.score).ToList();
		});
		Get("/Player/CreatedLevelsInPortal", f => {
			PlayerRecord player = store.Player(f.Need("playerId"));
			string portalId = f.Need("portalId");
			return store.Levels.Values.Where(l => l.CreatedBy == player.Id && l.PortalId == portalId).Select(l => store.LevelJson(l, f.Host)).ToList();
		});
		Post("/FBInvite/Add", f => {
			store.Invites.Add(new[] { store.Player(f.Need("playerId")).Id, f.Need("to"), f.Need("requestId") });
			return new { };
		});

		Post("/Level/Upload", f => {
			PlayerRecord player = store.Player(f.Need("playerId"));
			string levelId = f.Optional("levelId"), portalId = f.Need("portalId");
			byte[] file = f.NeedFile("file"), image = f.NeedFile("image");
			LevelRecord level;
			if (levelId != null) {
				level = store.Level(levelId);
				if (level.CreatedBy != player.Id) throw new Reply(403, "not the creator of level " + levelId);
				level.Version++;
			} else {
				level = new LevelRecord { Id = Store.NewId(), CreatedBy = player.Id };
				store.Levels[level.Id] = level;
			}
			level.PortalId = portalId;
			level.File = file;
			level.Image = image;
			return store.LevelJson(level, f.Host);
		});
		Get("/Level/Random", f => {
			PlayerRecord player = store.Player(f.Need("playerId"));
			string portalId = f.Need("portalId"), createdBy = f.Optional("createdByPlayerId");
			return store.Levels.Values
				.Where(l => l.PortalId == portalId && l.CreatedBy != player.Id && !player.SolvedLevelIds.Contains(l.Id) && (createdBy == null || l.CreatedBy == createdBy))
				.OrderBy(l => Random.Shared.Next()).Select(l => store.LevelJson(l, f.Host)).ToList();
		});
		Get("/Level/{levelId}", f => store.LevelJson(store.Level(f.Need("levelId")), f.Host));
		Post("/Level/AddResult", f => {
			PlayerRecord player = store.Player(f.Need("playerId"));
			string levelKey = store.LevelKey(f);
			int score = Store.Score(f);
			store.Results.Add(new ResultRecord { PlayerId = player.Id, LevelKey = levelKey, Score = score });
			LevelRecord level;
			if (store.Levels.TryGetValue(levelKey, out level)) {
				level.TimesPlayed++;
				if (f.NeedInt("solved") != 0) player.SolvedLevelIds.Add(level.Id);
			}
			return new { score };
		});
		// A player's vote counts once: a like takes back their dislike and the other way round
		object Vote(Fields f, bool like)
		{
			string playerId = store.Player(f.Need("playerId")).Id, levelKey = store.LevelKey(f);
			HashSet<string> likes = Store.SetFor(store.Likes, levelKey), dislikes = Store.SetFor(store.Dislikes, levelKey);
			(like ? dislikes : likes).Remove(playerId);
			(like ? likes : dislikes).Add(playerId);
			return new { likes = likes.Count, dislikes = dislikes.Count };
		}
		Post("/Level/Like", f => Vote(f, true));
		Post("/Level/Dislike", f => Vote(f, false));
		Post("/Level/Delete", f => {
			PlayerRecord player = store.Player(f.Need("playerId"));
			LevelRecord level = store.Level(f.Need("levelId"));
			if (level.CreatedBy != player.Id) throw new Reply(403, "not the creator of level " + level.Id);
			store.Levels.Remove(level.Id);
			return new { };
		});
		Get("/files/{levelId}.bytes", f => Results.Bytes(store.Level(f.Need("levelId")).File, "application/octet-stream"));
		Get("/files/{levelId}.png", f => Results.Bytes(store.Level(f.Need("levelId")).Image, "image/png"));

		Get("/Message/Consume", f => {
			PlayerRecord player = store.Player(f.Need("playerId"));
			List<MessageRecord> messages = store.Messages.Where(m => player.ConsumedMessageIds.Add(m.Id)).ToList();
			return messages.Select(store.MessageJson).ToList();
		});
		return app;
	}

	static IResult Answer(Store store, Func<Fields, object> handle, Fields fields)
	{
		lock (store) {
			try {
				object result = handle(fields);
				return result as IResult ?? Results.Json(result, json);
			}
			catch (Reply reply) {
				return Results.Text(reply.Message, statusCode: reply.Status);
			}
		}
	}
}
