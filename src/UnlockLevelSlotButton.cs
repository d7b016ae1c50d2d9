/*
 * On start, sets its gem lock to the configured slot price. On click, unlocks a level slot for the
 * current portal and raises OnLevelSlotUnlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Button), typeof(GemLockedButton))]
public class UnlockLevelSlotButton : MonoBehaviour {

	public UnityAction OnLevelSlotUnlocked = () =>{};

	void Start () {
		GetComponent<GemLockedButton>().NumberOfRequiredGems = Singleton<GameConfig>.Instance.gemsRequiredToUnlockLevelSlot;
		GetComponent<Button>().onClick.AddListener(HandleOnButtonClicked);
	}

	void HandleOnButtonClicked () {
		Singleton<Player>.Instance.UnlockLevelSlot(MultiplayerPortal.CurrentPortal);
		OnLevelSlotUnlocked();
	}
}
