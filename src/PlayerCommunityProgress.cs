/*
 * Holds the player's progress for community levels they created: the last like results per level,
 * rewards for new likes not yet collected, and per-portal counts of created live levels and
 * available slots. UpdateLiveLevelsResultsFromArray compares fresh server results with the stored
 * ones to award gems for new likes. MarkLevelRewardAsCollected clears a pending reward. Serialize
 * and Deserialize persist all four dictionaries in a fixed order, and Deserialize also reads older
 * save versions.
 */
using UnityEngine;
using Clifton.Tools.Data;
using System.Collections.Generic;
using Vexe.Runtime.Types;

public class PlayerCommunityProgress : BaseBehaviour {
	Dictionary<string, CommunityLiveLevelResults> CreatedLiveLevelResults;
	Dictionary<string, PlayerReward> CreatedLevelsUncollectedRewards;

	/// <summary>
	/// Keyed by portal id; the constructor seeds ids 1 to 4. Reading or incrementing an id with no
	/// entry throws KeyNotFoundException.
	/// </summary>
	Dictionary<int, int> numAvailableSlotsInMultiplayerPortal;
	Dictionary<int, int> numCreatedLiveLevelsInMultiplayerPortal;

	public PlayerCommunityProgress() {
		CreatedLiveLevelResults = new Dictionary<string, CommunityLiveLevelResults>();
		CreatedLevelsUncollectedRewards = new Dictionary<string, PlayerReward> ();

		numAvailableSlotsInMultiplayerPortal = new Dictionary<int, int> ();
		// Each of portals 1 to 4 starts with 3 slots and 0 created levels.
		numAvailableSlotsInMultiplayerPortal.Add (1, 3);
		numAvailableSlotsInMultiplayerPortal.Add (2, 3);
		numAvailableSlotsInMultiplayerPortal.Add (3, 3);
		numAvailableSlotsInMultiplayerPortal.Add (4, 3);

		numCreatedLiveLevelsInMultiplayerPortal = new Dictionary<int, int> ();
		numCreatedLiveLevelsInMultiplayerPortal.Add (1, 0);
		numCreatedLiveLevelsInMultiplayerPortal.Add (2, 0);
		numCreatedLiveLevelsInMultiplayerPortal.Add (3, 0);
		numCreatedLiveLevelsInMultiplayerPortal.Add (4, 0);
	}

	public CommunityLiveLevelResults GetLevelResults(string levelIdentifier) {
		CommunityLiveLevelResults results = null;
		CreatedLiveLevelResults.TryGetValue (levelIdentifier, out results);
		return results;
	}

	/// <summary>
	/// The write order must match the read order in Deserialize: results, created counts, available
	/// slots, then uncollected rewards.
	/// </summary>
	public void Serialize(RawSerializer rs) {
		CreatedLiveLevelResults.Serialize(rs);
		numCreatedLiveLevelsInMultiplayerPortal.Serialize (rs);
		numAvailableSlotsInMultiplayerPortal.Serialize (rs);
		CreatedLevelsUncollectedRewards.Serialize (rs);
	}

	public void Deserialize(RawDeserializer rd, int deserializeVersion) {
		CreatedLiveLevelResults.Deserialize(rd);
		
		// Version 10 -> Version 11 : Added multiplayer-portals. Never shipped in Version 10, so no need to keep backwards
		// deserialization compatibility for this version.
		if (deserializeVersion < 11) {
			int numberOfNewLevelsToPlay = rd.DeserializeInt();
			numCreatedLiveLevelsInMultiplayerPortal[1] = numberOfNewLevelsToPlay;
			
		} else {
			numCreatedLiveLevelsInMultiplayerPortal.Deserialize(rd);
			numAvailableSlotsInMultiplayerPortal.Deserialize (rd);
		}
		// Version 15 : the rewards for likes not collected yet
		if (deserializeVersion >= 15) {
			CreatedLevelsUncollectedRewards.Deserialize (rd);
		}
	}


	/// <summary>
	/// The portal's created-level count becomes the array length. Rewards must be computed before
	/// the stored results are overwritten, because RewardForLevel compares against the old likes.
	/// The new reward is combined with any pending one through the two-argument PlayerReward
	/// constructor.
	/// </summary>
	public void UpdateLiveLevelsResultsFromArray(LevelArrayJsonObject levelsJSONArray, MultiplayerPortal portal) {
		int n = levelsJSONArray.Count;
		numCreatedLiveLevelsInMultiplayerPortal[portal.Id] = n;
		for (int i = 0; i < n; i++) {
			LevelJSONObject levelJSON = levelsJSONArray[i];
			CommunityLiveLevelResults results = CommunityLiveLevelResults.FromLevelJSONObject(levelJSON);
			string levelIdentifier = levelJSON.backendIdentifier;	
			PlayerReward playerCurrentReward = RewardForLevel(levelIdentifier, results);
			CreatedLevelsUncollectedRewards[levelIdentifier] = new PlayerReward(GetUncollectedRewardForLevel(levelIdentifier), playerCurrentReward);
			CreatedLiveLevelResults[levelIdentifier] = results;
		}
	}

	public void MarkLevelRewardAsCollected(string levelIdentifier) {
		CreatedLevelsUncollectedRewards.Remove(levelIdentifier);
	}

	public PlayerReward GetUncollectedRewardForLevel(string levelIdentifier) {
		if (CreatedLevelsUncollectedRewards.ContainsKey(levelIdentifier)) {
			return CreatedLevelsUncollectedRewards[levelIdentifier];
		}	
		return PlayerReward.NoReward;
	}

	/// <summary>
	/// A level with no stored results earns gems for all of its likes. Otherwise only the increase
	/// counts, and a drop in likes is clamped to 0. For example, 5 stored likes and 8 new likes
	/// with 2 gems per like give 6 gems.
	/// </summary>
	PlayerReward RewardForLevel(string levelIdentifier, CommunityLiveLevelResults newResults) {
		CommunityLiveLevelResults currentResults = GetLevelResults (levelIdentifier);
		if (currentResults == null) {
			return new PlayerReward(newResults.Likes * Singleton<GameConfig>.Instance.gemsRewardPerCommunityLevelLikes, 
			                        PlayerReward.Origin.CommunityLikes);
		}
		long diff = (long)newResults.Likes - (long)currentResults.Likes;

		if (diff < 0) {
			diff = 0;
		}
		return new PlayerReward((uint) diff * Singleton<GameConfig>.Instance.gemsRewardPerCommunityLevelLikes, PlayerReward.Origin.CommunityLikes);
	}

	/// <summary>
	/// Only the level results and pending rewards are cleared; the per-portal counts keep their
	/// values.
	/// </summary>
	public void Reset() {
		CreatedLiveLevelResults.Clear ();
		CreatedLevelsUncollectedRewards.Clear();
	}

	public int GetNumCreatedLiveLevels(MultiplayerPortal portal) {
		return numCreatedLiveLevelsInMultiplayerPortal [portal.Id];
	}

	public int GetNumAvailableSlots(MultiplayerPortal portal) {
		return numAvailableSlotsInMultiplayerPortal[portal.Id];
	}

	/// <summary>
	/// Assigning through the indexer adds an entry for a portal id that has none.
	/// </summary>
	public void UpdateNumberOfAvailableSlots (MultiplayerPortal portal, int numAvailableLevelSlots) {
		numAvailableSlotsInMultiplayerPortal[portal.Id] = numAvailableLevelSlots;
	}

	public void UnlockLevelSlot (MultiplayerPortal portal) {
		numAvailableSlotsInMultiplayerPortal[portal.Id]++;
	}
}
