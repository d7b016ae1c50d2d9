/*
 * Stores the player's progress in each campaign level, keyed by level identifier, where having an
 * entry means the level is unlocked. Queries on a locked level give defaults: not finished, zero
 * gems and the base number of tries from GameConfig. Finishing a level rewards only the gems above
 * the best earlier run, then asks the Player on the same GameObject to save. Serialize and
 * Deserialize write and read the entries field by field in one fixed order, so the two must change
 * together.
 */
using UnityEngine;
using Clifton.Tools.Data;
using System.Collections.Generic;
using Vexe.Runtime.Types;

public class PlayerCampaignProgress : BaseBehaviour {
	/// <summary>
	/// One level's progress; numberOfTriesLeft stays null until a try count has been stored.
	/// </summary>
	class LevelProgress {
		public bool finished;
		public int maximumNumberOfCollectedGems;
		public int? numberOfTriesLeft;
	}

	// Keyed by Level.campaignIdentifier; a level is unlocked once it has an entry
	Dictionary<string, LevelProgress> levelsProgress;

	public PlayerCampaignProgress() {
		levelsProgress = new Dictionary<string, LevelProgress>();
	}

	/// <summary>
	/// Null means the level is locked; nothing is added.
	/// </summary>
	LevelProgress ProgressForLevel(Level level) {
		LevelProgress progress = null;
		levelsProgress.TryGetValue(level.campaignIdentifier, out progress);
		return progress;
	}

	/// <summary>
	/// Adds an empty entry when none exists, so every caller that writes progress also unlocks the
	/// level.
	/// </summary>
	LevelProgress UnlockedProgressForLevel(Level level) {
		LevelProgress progress = ProgressForLevel(level);
		if (progress == null) {
			progress = new LevelProgress();
			levelsProgress[level.campaignIdentifier] = progress;
		}
		return progress;
	}

	public void UnlockLevel(Level level) {
		UnlockedProgressForLevel(level);
	}

	public bool IsLevelFinished(Level level) {
		LevelProgress progress = ProgressForLevel(level);
		return progress != null && progress.finished;
	}

	public int GetMaximumNumberOfCollectedGemsInLevel(Level level) {
		LevelProgress progress = ProgressForLevel(level);
		return progress != null ? progress.maximumNumberOfCollectedGems : 0;
	}

	public int NumberOfTriesLeftInLevel(Level level) {
		LevelProgress progress = ProgressForLevel(level);
		if (progress == null || progress.numberOfTriesLeft == null) {
			// Both a locked level and one without a stored count get the configured base count.
			return Singleton<GameConfig>.Instance.communityLevelBaseNumberOfTries;
		}
		return progress.numberOfTriesLeft.Value;
	}

	/// Marks the level as finished; the gems collected above the best earlier run are rewarded
	public void FinishedLevel(Level level, byte collectedStars) {
		// Finishing a level that was never unlocked unlocks it too.
		LevelProgress progress = UnlockedProgressForLevel(level);
		progress.finished = true;
		if (collectedStars > progress.maximumNumberOfCollectedGems) {
			// With a best of 1 and 3 collected, 2 gems are rewarded and the best becomes 3; a
			// later run with 2 rewards nothing. The subtraction is only reached when positive, so
			// the uint cast cannot wrap.
			uint newGems = (uint)(collectedStars - progress.maximumNumberOfCollectedGems);
			progress.maximumNumberOfCollectedGems = collectedStars;
			GetComponent<Player>().Reward(PlayerReward.WithGems(newGems, PlayerReward.Origin.FinishedCampaignLevel));
		}
		// Runs even when nothing was rewarded, since finished may have changed.
		GetComponent<Player>().SaveToDiskWhenPossible();
	}

	/// <summary>
	/// Stores the tries left and saves; an unlocked level stays unlocked, and a locked one becomes
	/// unlocked.
	/// </summary>
	public void QuitCampaignLevel(Level level, int numberOfTriesLeft) {
		UpdateNumberOfTriesInLevel(level, numberOfTriesLeft);
		GetComponent<Player>().SaveToDiskWhenPossible();
	}

	public void UpdateNumberOfTriesInLevel(Level level, int numberOfTriesLeft) {
		UnlockedProgressForLevel(level).numberOfTriesLeft = numberOfTriesLeft;
	}

	public void DeleteLevelProgress(Level level) {
		// Removing the entry also locks the level again.
		levelsProgress.Remove(level.campaignIdentifier);
	}

	public void Serialize(RawSerializer rs) {
		// The count comes first so the reader knows how many entries follow.
		rs.Serialize(levelsProgress.Count);
		foreach (KeyValuePair<string, LevelProgress> entry in levelsProgress) {
			rs.Serialize(entry.Key);
			rs.Serialize(entry.Value.finished);
			rs.Serialize(entry.Value.maximumNumberOfCollectedGems);
			// Per entry the order is key, finished, best gems, then the nullable try count, and
			// Deserialize must read the same order.
			rs.SerializeNullable(entry.Value.numberOfTriesLeft);
		}
	}

	public void Deserialize(RawDeserializer rd, int deserializeVersion) {
		// Every version of the player's file stores the campaign progress the same way
		levelsProgress.Clear();
		int count = rd.DeserializeInt();
		for (int i = 0; i < count; i++) {
			LevelProgress progress = new LevelProgress();
			string levelIdentifier = rd.DeserializeString();
			progress.finished = rd.DeserializeBool();
			progress.maximumNumberOfCollectedGems = rd.DeserializeInt();
			rd.DeserializeNullableTo(ref progress.numberOfTriesLeft);
			levelsProgress[levelIdentifier] = progress;
		}
	}
}
