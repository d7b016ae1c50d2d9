/*
 * Tallies registered objectives and tells the game controller when the number reached since play
 * state was last entered equals that tally.
 */
using UnityEngine;

public class GoalController : MonoBehaviour {
	public LevelManager levelManager;
	public GameController gameController;

	private int numberOfObjectives;
	private int numberOfReachedObjectives;

		public void ObjectiveReached ()
		{
				numberOfReachedObjectives++;

				// Exact match: with 3 objectives the third call clears the level, and a fourth
				// call sends nothing again.
				if (numberOfReachedObjectives == numberOfObjectives) {
						gameController.AllGoalsWereCleared ();
				}
		}

		public void AddObjective ()
		{
				numberOfObjectives++;
		}

		public void RemoveObjective ()
		{
				numberOfObjectives--;
		}

		private void Start ()
		{
				gameController.OnPlayStateEntered += OnPlayStateEntered;
				levelManager.WillInstantiateLevel += WillInstantiateLevel;
		}

		private void WillInstantiateLevel ()
		{
				AGLog.sLog ("GoalController newLevel: " + numberOfObjectives);
		}

		private void OnPlayStateEntered ()
		{
				// Only the reached count resets; the objective tally is kept across play sessions.
				numberOfReachedObjectives = 0;
				AGLog.sLog ("GoalController enter: 0/" + numberOfObjectives);
		}

		private void OnDestroy ()
		{
				gameController.OnPlayStateEntered -= OnPlayStateEntered;
				levelManager.WillInstantiateLevel -= WillInstantiateLevel;
		}
}
