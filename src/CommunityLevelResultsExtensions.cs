/*
 * Writes a string-keyed map of level results as a count followed by key and value pairs.
 * Deserialize clears the map first and reads back exactly the order Serialize writes.
 */
using UnityEngine;
using System.Collections.Generic;
using Clifton.Tools.Data;

public static class CommunityLevelResultsExtensions {
	public static void Serialize(this Dictionary<string, CommunityLiveLevelResults> dictionary, RawSerializer rs) {
		rs.Serialize (dictionary.Count);
		foreach (var kvp in dictionary) {
			rs.Serialize(kvp.Key);
			kvp.Value.Serialize(rs);
		}
	}
	
	
	public static void Deserialize(this Dictionary<string, CommunityLiveLevelResults> dictionary, RawDeserializer rd) {
		dictionary.Clear();
		int n = rd.DeserializeInt();
		for (int i = 0; i < n; i++) {
			string key = rd.DeserializeString();
			CommunityLiveLevelResults results = CommunityLiveLevelResults.FromRawDeserializer(rd);
			// Add throws if the stream holds the same key twice.
			dictionary.Add(key, results);
		}
	}
}
