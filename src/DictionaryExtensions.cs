/*
 * Writes each dictionary as its entry count followed by key/value pairs, and reads that layout
 * back after clearing the target; each Deserialize must read in exactly the order its Serialize
 * wrote.
 */
using System.Collections.Generic;
using Clifton.Tools.Data;

public static class DictionaryExtensions {
	public static void Serialize(this Dictionary<int, int> dictionary, RawSerializer rs) {
		rs.Serialize(dictionary.Count);
		foreach (var kvp in dictionary) {
			rs.Serialize(kvp.Key);
			rs.Serialize(kvp.Value);
		}
	}

	public static void Deserialize(this Dictionary<int, int> dictionary, RawDeserializer rd) {
		dictionary.Clear();
		int n = rd.DeserializeInt();
		for (int i = 0; i < n; i++) {
			// The key goes into a local first so it is read before its value, matching the written
			// order.
			int key = rd.DeserializeInt();
			dictionary.Add(key, rd.DeserializeInt());
		}
	}

	public static void Serialize(this Dictionary<string, PlayerReward> dictionary, RawSerializer rs) {
		rs.Serialize(dictionary.Count);
		foreach (var kvp in dictionary) {
			rs.Serialize(kvp.Key);
			rs.Serialize(kvp.Value.Gems);
		}
	}

	public static void Deserialize(this Dictionary<string, PlayerReward> dictionary, RawDeserializer rd) {
		dictionary.Clear();
		int n = rd.DeserializeInt();
		for (int i = 0; i < n; i++) {
			string key = rd.DeserializeString();
			// Only Gems was written, so every reward comes back with the CommunityLikes origin; a
			// repeated key makes Add throw.
			dictionary.Add(key, new PlayerReward(rd.DeserializeUInt(), PlayerReward.Origin.CommunityLikes));
		}
	}
}
