/*
 * Holds an immutable bundle of the results of one player's attempt at a level, including timings,
 * counts and whether the level was solved. Every field is readonly and set once by the
 * constructor, which passes its arguments through without checks.
 */
using UnityEngine;

// just a nice way to pass stuff as a temporary struct
public class LevelSolveAttempt
{
	public readonly Player player;
	public readonly Level level;
	public readonly int secondsTook;
	public readonly int numTries;
	public readonly bool solved;
	public readonly int numElementsUsed;
	public readonly int secondsInPlayMode;
	public readonly int numHintsUsed;
	public readonly int maxElementsToUse;

	public LevelSolveAttempt( Player player, Level level, int secondsTook, int numTries, bool solved, int numElementsUsed, int secondsInPlayMode, int numHintsUsed, int maxElementsToUse )
	{
		this.player = player;
		this.level = level;
		this.secondsTook = secondsTook;
		this.numTries = numTries;
		this.solved = solved;
		this.numElementsUsed = numElementsUsed;
		this.secondsInPlayMode = secondsInPlayMode;
		this.numHintsUsed = numHintsUsed;
		this.maxElementsToUse = maxElementsToUse;
	}
}
