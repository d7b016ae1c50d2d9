/*
 * Fixed record of a gem expense and the action it was spent on.
 */
using UnityEngine;

public class PlayerExpense {
	public readonly uint Gems;
	public readonly Origin origin;

	public PlayerExpense(uint gems, Origin origin) {
		this.Gems = gems;
		this.origin = origin;
	}

	public enum Origin {
		Unknown,
		NoMorePlayTries,
		AddCreateLevelSlot,
		AddMoreGemsGeneric,
		PlayCommunityLevel,
		PlaceHint
	}
}
