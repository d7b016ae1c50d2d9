/*
 * Holds fixed play and like counts for a community level, built either from a parsed level JSON
 * object or from a raw stream, and written back in the same field order.
 */
using UnityEngine;
using Clifton.Tools.Data;

public class CommunityLiveLevelResults {
	public readonly uint NumTimesPlayed;
	public readonly uint Likes;

	/// <summary>
	/// Private, so instances come only from the two factory methods.
	/// </summary>
	CommunityLiveLevelResults(uint NumTimesPlayed, uint Likes) {
		this.NumTimesPlayed = NumTimesPlayed;
		this.Likes = Likes;
	}
	
	public static CommunityLiveLevelResults FromLevelJSONObject(LevelJSONObject jsonObject) {
		CommunityLiveLevelResults results = new CommunityLiveLevelResults ((uint) jsonObject.timesPlayed, 
		                                                               (uint) jsonObject.likes);
		return results;
	}
	
	
	/// <summary>
	/// Reads play count, then likes, matching the order Serialize writes.
	/// </summary>
	public static CommunityLiveLevelResults FromRawDeserializer(RawDeserializer rd) {
		uint NumTimesPlayed = rd.DeserializeUInt();
		uint Likes = rd.DeserializeUInt();
		return new CommunityLiveLevelResults(NumTimesPlayed, Likes);
	}
	
	public void Serialize (RawSerializer rs) {
		rs.Serialize(NumTimesPlayed);
		rs.Serialize(Likes);
	}
}
