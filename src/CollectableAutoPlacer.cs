/*
 * Places three collectable coins along the paths that collector elements actually travel during a
 * play session. Start creates the three coins once, detached and hidden, and hooks game-state
 * events: entering Play starts a coroutine that samples the collectors' positions at a fixed rate,
 * and leaving PrepareForUpload hides the coins again. When Play ends, the sampled list is trimmed
 * and padded to at least three entries. If the game is then in PrepareForUpload, one coin is
 * dropped at a random point in each third of the path.
 */
using UnityEngine;
using System.Collections;
using Vexe.Runtime.Types;
using System.Collections.Generic;

public class CollectableAutoPlacer : BaseBehaviour {
	public GameController gameController;
	public ElementPlacer elementPlacer;
	public PrefabManager prefabManager;

	GameObject firstCoin;
	GameObject secondCoin;
	GameObject thirdCoin;

	public float PositionMarkFrequency = 10;
	public int TrimFirst = 4;
	public int TrimLast = 3;
	public float positionDeltaMinDistance = 0.5f;

	List<Vector2> positions = new List<Vector2>();
	
	void Start() {
		// The coins are created once and reused; later runs only reactivate and reposition them.
		firstCoin = elementPlacer.PlaceLayoutElement(ElementType.Collectable, Vector2.zero, false);
		firstCoin.transform.SetParent(null);
		firstCoin.gameObject.SetActive(false);

		secondCoin = elementPlacer.PlaceLayoutElement(ElementType.Collectable, Vector2.zero, false);
		secondCoin.transform.SetParent(null);
		secondCoin.gameObject.SetActive(false);

		thirdCoin = elementPlacer.PlaceLayoutElement(ElementType.Collectable, Vector2.zero, false);
		thirdCoin.transform.SetParent(null);
		thirdCoin.gameObject.SetActive(false);

		gameController.OnPlayStateEntered += () => {
			Execute();
		};

		gameController.OnPrepareForUploadStateExited += () => {
			RemoveCoins();
		};
 	}

	[Show]
	void Execute() {
		RemoveCoins();

		StartCoroutine(ExecuteRoutine());
	}

	/// <summary>
	/// Stops early if the layout already holds a collectable or has no collector.
	/// </summary>
	IEnumerator ExecuteRoutine() {
		GameObject[] collectableObjects = elementPlacer.GetAllLayoutElementsOfTypes(new ElementType[] { ElementType.Collectable });
		if (collectableObjects.Length > 0) {
			//If there is already a collectable, just don't do anything.
			yield break;
		}

		GameObject[] objectsToWatch = elementPlacer.GetAllLayoutElementsOfTypes(ElementsManager.GetCollectorsElementTypes());
		if (objectsToWatch.Length == 0) {
			//If no colector is on the layout, no collectable can be picked, so don't do anything.
			yield break;
		}

		positions.Clear();
		// At the default frequency of 10 this gives a 0.1 second sampling period.
		float positionMarkPeriod = 1 / PositionMarkFrequency;
		WaitForSeconds waitPeriod = new WaitForSeconds(positionMarkPeriod);

		Vector2[] objectsLastPositions = new Vector2[objectsToWatch.Length];
		for (int i = 0; i < objectsToWatch.Length; i++) {
			objectsLastPositions[i] = objectsToWatch[i].transform.position;
		}

		int currentTrimStartIndex = 0;
		// Sampling runs only while the game stays in Play.
		while (gameController.GetCurrentState() == GameController.GameState.Play) {
			// The first TrimFirst + 1 ticks are skipped because the check uses <=, so the default
			// of 4 skips 5 ticks.
			if (currentTrimStartIndex <= this.TrimFirst) {
				currentTrimStartIndex ++;
				yield return waitPeriod;
				continue;
			}

			for (int i = 0; i < objectsToWatch.Length; i++) {
				var previousObjectPosition = objectsLastPositions[i];
				var currentObjectPosition = (Vector2)objectsToWatch[i].transform.position;
				float distance = Vector2.Distance(currentObjectPosition, previousObjectPosition);
				// A position is kept only once an object has moved at least
				// positionDeltaMinDistance from the last position recorded for it, so standing
				// still adds nothing.
				if(distance >= positionDeltaMinDistance) {
					positions.Add(currentObjectPosition);
					objectsLastPositions[i] = currentObjectPosition;
				}

			}

			yield return waitPeriod;
		}
		
		TrimEndPositions(objectsToWatch.Length);
		// If nothing was recorded, the first watched object's last known position is used, so the
		// padding step always has an element to copy.
		if (positions.Count == 0)
			positions.Add(objectsLastPositions[0]);
		EnsureAtLeastThreePositions();

		// The coins are placed only if Play ended by moving to PrepareForUpload.
		if (gameController.GetCurrentState() == GameController.GameState.PrepareForUpload) {
			PlaceCoinsRandomly();
		}
	}

	[Show]
	void RemoveCoins() {
		firstCoin.transform.SetParent(null);
		firstCoin.gameObject.SetActive(false);

		secondCoin.transform.SetParent(null);
		secondCoin.gameObject.SetActive(false);

		thirdCoin.transform.SetParent(null);
		thirdCoin.gameObject.SetActive(false);
	}

	void OnDrawGizmosSelected() {
		Gizmos.color = Color.white;
		for (int i = 0; i < positions.Count; i++) {
			Gizmos.DrawSphere (positions[i], 1f);
		}
	}

	void TrimEndPositions(int numberOfWatchedElements) {
		// This drops TrimLast samples per watched object, so 2 objects and TrimLast 3 remove 6.
		// When the list holds no more than that, nothing is removed.
		int numberToRemove = numberOfWatchedElements * this.TrimLast;
		if (numberToRemove >= positions.Count)
			return;

		positions.RemoveRange(positions.Count - numberToRemove, numberToRemove);
	}

	void EnsureAtLeastThreePositions() {
		while(positions.Count < 3) {
			// This duplicates the last entry, so [a] becomes [a, a, a].
			positions.Add(positions[positions.Count-1]);
		}
	}

	[Show]
	void PlaceCoinsRandomly() {
		firstCoin.gameObject.SetActive(true);
		elementPlacer.PlaceLayoutElement(firstCoin, PickFirstRandomPosition());

		secondCoin.gameObject.SetActive(true);
		elementPlacer.PlaceLayoutElement(secondCoin, PickSecondRandomPosition());

		thirdCoin.gameObject.SetActive(true);
		elementPlacer.PlaceLayoutElement(thirdCoin, PickThirdRandomPosition());
	} 

	Vector2 PickFirstRandomPosition() {
		// Random.Range with ints excludes its maximum. With 10 positions, slice is 3, so this
		// picks from indices 0 to 2.
		int slice = positions.Count / 3;
		return positions[Random.Range(0, slice)];
	}

	Vector2 PickSecondRandomPosition() {
		int slice = positions.Count / 3;
		// With 10 positions this picks from indices 3 to 5.
		return positions[Random.Range(slice, slice + slice)];
	}
	
	Vector2 PickThirdRandomPosition() {
        int slice = positions.Count / 3;
        // With 10 positions this picks from indices 7 to 9. With exactly 3 positions, the three
        // picks are indices 0, 1 and 2.
        return positions[Random.Range(positions.Count - slice, positions.Count)];
	}
}
