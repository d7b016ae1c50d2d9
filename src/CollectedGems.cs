/*
 * Shows the player's total gem count and, on each nonzero change, a signed difference with a
 * "Show" animation. It subscribes to the player's change event while enabled and skips
 * unsubscribing once the application has started quitting.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CollectedGems : MonoBehaviour {
	public Text numberOfGemsText;
	public Text differenceAmountText;
	public Animator gemsChangedAnimator;

	bool isShuttingDown = false;

	void Start() {
		numberOfGemsText.text = Singleton<Player>.Instance.GetTotalCollectedGems().ToString();
	}
	
	void OnTotalGemsAmountChanged(int differenceAmount) {
		// A zero change only refreshes the total and plays no animation.
		if (differenceAmount == 0) {
			numberOfGemsText.text = Singleton<Player>.Instance.GetTotalCollectedGems().ToString();
			return;
		}

		if (differenceAmount < 0) {
			// A change of -5 becomes "-5", and a change of 3 becomes "+3".
			differenceAmountText.text = "-" + (-differenceAmount).ToString();
		}
		else {
			differenceAmountText.text = "+" + differenceAmount.ToString();
		}
		
		gemsChangedAnimator.SetTrigger("Show");
		numberOfGemsText.text = Singleton<Player>.Instance.GetTotalCollectedGems().ToString();
	}

	void OnEnable() {
		Singleton<Player>.Instance.OnTotalGemsAmountChanged += OnTotalGemsAmountChanged;
	}

	void OnApplicationQuit() {
		isShuttingDown = true;
	}

	void OnDisable() {
		// OnApplicationQuit runs before OnDisable during shutdown, so the player singleton is no
		// longer touched at that point.
		if (isShuttingDown) { return; }

		Singleton<Player>.Instance.OnTotalGemsAmountChanged -= OnTotalGemsAmountChanged;
	}
}
