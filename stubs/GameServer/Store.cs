// Stand-in for the game's backend data (players, community levels, results, likes, invites, messages), kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Http;

class PlayerRecord
{
	public string Id, CountryCode, LanguageCode, Platform, FBUserId, FBUserName, Email, OpenUDID, PushToken, LastCompletedLevelName;
	public long? NumGems;
	public List<string> FriendFBUserIds = new List<string>();
	public HashSet<string> SolvedLevelIds = new HashSet<string>();
	public HashSet<string> ConsumedMessageIds = new HashSet<string>();
}

class LevelRecord
{
	public string Id, PortalId, CreatedBy;
	public byte[] File, Image;
	public int TimesPlayed, Version = 1;
}

class ResultRecord
{
	public string PlayerId, LevelKey;
	public int Score;
}

class MessageRecord
{
	public string Id, Title, Body, CreatedAt, ActionPath, ActionLabel;
}

// An answer other than 200 (unknown player → 404, missing field → 400, ...).
class Reply : Exception
{
	public readonly int Status;
	public Reply(int status, string text) : base(text) { Status = status; }
}

// The fields of one request: form fields for POST, query and route values for GET.
class Fields
{
	public string Host;
	public Func<string, string> Get;
	public IFormFileCollection Files;

	public string Need(string key)
	{
		return Optional(key) ?? throw new Reply(400, "missing field " + key);
	}

	public string Optional(string key)
	{
		string value = Get(key);
		return string.IsNullOrEmpty(value) ? null : value;
	}

	public int NeedInt(string key)
	{
		int value;
		if (!int.TryParse(Need(key), out value)) throw new Reply(400, "not a number: " + key);
		return value;
	}

	public byte[] NeedFile(string key)
	{
		IFormFile file = Files == null ? null : Files.GetFile(key);
		if (file == null) throw new Reply(400, "missing file " + key);
		using (MemoryStream stream = new MemoryStream()) {
			file.CopyTo(stream);
			return stream.ToArray();
		}
	}
}

class Store
{
	public Dictionary<string, PlayerRecord> Players = new Dictionary<string, PlayerRecord>();
	public Dictionary<string, LevelRecord> Levels = new Dictionary<string, LevelRecord>();
	public List<ResultRecord> Results = new List<ResultRecord>();
	public Dictionary<string, HashSet<string>> Likes = new Dictionary<string, HashSet<string>>();
	public Dictionary<string, HashSet<string>> Dislikes = new Dictionary<string, HashSet<string>>();
	public List<string[]> Invites = new List<string[]>();
	public List<MessageRecord> Messages = new List<MessageRecord>();

	// Starting data: {"messages":[{"title","body","actionPath"?,"actionLabel"?,"id"?,"createdAt"?}]}
	public Store(string startingDataFile)
	{
		if (startingDataFile == null) return;
		using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(startingDataFile))) {
			JsonElement messages;
			if (!document.RootElement.TryGetProperty("messages", out messages)) return;
			string loadedAt = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
			foreach (JsonElement message in messages.EnumerateArray()) {
				Messages.Add(new MessageRecord {
					Id = Text(message, "id") ?? (Messages.Count + 1).ToString("x24"),
					Title = Text(message, "title"), Body = Text(message, "body"),
					CreatedAt = Text(message, "createdAt") ?? loadedAt,
					ActionPath = Text(message, "actionPath"), ActionLabel = Text(message, "actionLabel")
				});
			}
		}
	}

	static string Text(JsonElement element, string key)
	{
		JsonElement value;
		return element.TryGetProperty(key, out value) && value.ValueKind != JsonValueKind.Null ? value.ToString() : null;
	}

	public static string NewId()
	{
		return Guid.NewGuid().ToString("N").Substring(0, 24);
	}

	public PlayerRecord Player(string id)
	{
		PlayerRecord player;
		if (!Players.TryGetValue(id, out player)) throw new Reply(404, "unknown player " + id);
		return player;
	}

	public LevelRecord Level(string id)
	{
		LevelRecord level;
		if (!Levels.TryGetValue(id, out level)) throw new Reply(404, "unknown level " + id);
		return level;
	}

	// A community level by its id, a campaign level by its identifier.
	public string LevelKey(Fields fields)
	{
		string levelId = fields.Optional("levelId");
		if (levelId != null) return Level(levelId).Id;
		return "campaign/" + fields.Need("levelCampaignIdentifier");
	}

	public List<PlayerRecord> FriendsAndMe(PlayerRecord me)
	{
		return Players.Values.Where(p => p == me || (p.FBUserId != null && me.FriendFBUserIds.Contains(p.FBUserId))).ToList();
	}

	public static int Score(Fields fields)
	{
		if (fields.NeedInt("solved") == 0) return 0;
		return Math.Max(100, 1000 - 10 * fields.NeedInt("secondsTook") - 50 * (fields.NeedInt("numTries") - 1)
			- 100 * fields.NeedInt("numHintsUsed") + 50 * (fields.NeedInt("maxElementsToUse") - fields.NeedInt("numElementsUsed")));
	}

	public static HashSet<string> SetFor(Dictionary<string, HashSet<string>> sets, string key)
	{
		HashSet<string> set;
		if (!sets.TryGetValue(key, out set)) sets[key] = set = new HashSet<string>();
		return set;
	}

	public object PlayerJson(PlayerRecord p)
	{
		return new { id = p.Id, p.FBUserId, p.FBUserName, lastCompletedLevelName = p.LastCompletedLevelName, numGems = p.NumGems, pushToken = p.PushToken };
	}

	public object LevelJson(LevelRecord level, string host)
	{
		return new {
			id = level.Id, file = host + "/files/" + level.Id + ".bytes", image = host + "/files/" + level.Id + ".png",
			createdBy = level.CreatedBy, likes = Likes.GetValueOrDefault(level.Id)?.Count ?? 0, dislikes = Dislikes.GetValueOrDefault(level.Id)?.Count ?? 0,
			timesPlayed = level.TimesPlayed, version = level.Version, portalId = level.PortalId
		};
	}

	public object MessageJson(MessageRecord m)
	{
		return new { id = m.Id, title = m.Title, body = m.Body, createdAt = m.CreatedAt, actionPath = m.ActionPath, actionLabel = m.ActionLabel };
	}
}
