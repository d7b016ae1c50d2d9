/*
 * Counts gems picked up during one play session and resets the count each time the play state is
 * entered. Start publishes this instance as Current, and Collectable reads that field in its own
 * Start.
 */
using UnityEngine;

public class CollectableController : MonoBehaviour {
	byte numberOfCollectablesPicked;

	GameController gameController;

	public static CollectableController Current;

	public byte GetNumberOfCollectablesPicked() {
		return numberOfCollectablesPicked;
	}

	public void OnCollectablePicked() {
		numberOfCollectablesPicked ++;
	}

	void Start() {
		// The GameController must be on this object or a parent, or the subscription on the next
		// line fails.
		gameController = GetComponentInParent<GameController>();
		gameController.OnPlayStateEntered += OnPlayStateEntered;

		Current = this;
	}

	void OnDestroy() {
		gameController.OnPlayStateEntered -= OnPlayStateEntered;
		Current = null;
	}

	void OnPlayStateEntered() {
		numberOfCollectablesPicked = 0;
	}
}
