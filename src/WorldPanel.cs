/*
 * Runs the popup that lists the levels the player created in the current portal: Reload downloads
 * the live levels, updates the player's community results and slot count, then fills the list with
 * the live levels followed by the ones stored on the device. Deleting a level reloads the list,
 * while unlocking a slot only refreshes the slot count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Popup))]
public class WorldPanel : MonoBehaviour {
	public UIList createdLevelsList;
	public CreatedLocalLevelsGetter localLevelsGetter;
	public CreatedLiveLevelsJSONGetter liveLevelsGetter;
	public Text levelSlotsText;
	public DeleteLevelButton deleteLevelButton;
	public UnlockLevelSlotButton unlockLevelSlotButton;

	void Start() {
		// The callbacks are set in Start, so a delete or unlock before Start has no effect here.
		deleteLevelButton.OnLevelDeleted = HandleOnLevelDeleted;
		unlockLevelSlotButton.OnLevelSlotUnlocked = ShowLevelSlots;
	}

	public void Reload() {
		// The portal is read once here, so the whole reload uses one portal even if the current
		// one changes while it runs.
		StartCoroutine(ReloadRoutine(MultiplayerPortal.CurrentPortal));
	}

	public void PlayRandomLevel() {
		Singleton<CommunityLevelIterator>.Instance.PlayRandomLevel(MultiplayerPortal.CurrentPortal);
	}

	public void CreateNewLevel() {
		Singleton<ApplicationManager>.Instance.GoToScene(ApplicationManager.Scene.CreateCommunityLevel);
	}

	IEnumerator ReloadRoutine(MultiplayerPortal portal) {
		Player player = Singleton<Player>.Instance;
		// Old entries go before the download starts, so the list is empty while it waits.
		createdLevelsList.GetComponent<ScrollRect>().content.DestroyChildren();

		yield return liveLevelsGetter.GetLevelsCreatedByPlayerAsJSON(player, portal);

		LevelArrayJsonObject liveLevels = liveLevelsGetter.JSONArray;
		// Null means the download failed; the message is shown and the list stays empty.
		if (liveLevels == null) {
			MessageOverlay.ShowIternetConnectionProblemsMessage();
			yield break;
		}
		// Must come before the entries are filled, since SetLiveLevel reads these results for its
		// likes and plays counts.
		player.UpdateLiveLevelCommunityResultsFromArray(portal, liveLevels);
		ShowLevelSlots();

		// live levels first, then the ones still on this device
		Level[] localLevels = localLevelsGetter.GetLevelsCreatedByPlayer(player, portal);
		// With 3 live and 2 local levels there are 5 entries, and index 4 gets localLevels[1].
		createdLevelsList.Reload<CreatedLevelEntry>(liveLevels.Count + localLevels.Length, (int index, CreatedLevelEntry entry) => {
			if (index < liveLevels.Count) {
				entry.SetLiveLevel(liveLevels[index]);
			}
			else {
				entry.SetLocalLevel(localLevels[index - liveLevels.Count]);
			}
			return entry;
		});
	}

	void ShowLevelSlots() {
		MultiplayerPortal portal = MultiplayerPortal.CurrentPortal;
		// Shows created live levels over available slots, such as "2/5", for the current portal.
		levelSlotsText.text = Singleton<Player>.Instance.GetNumCreatedLiveLevels(portal) + "/" + Singleton<Player>.Instance.GetNumAvailableLevelSlots(portal);
	}

	void HandleOnLevelDeleted(CreatedLevelEntry deletedEntry) {
		// The whole list is downloaded again instead of only the deleted entry being removed.
		Reload();
	}
}
