/*
 * Public entry points that forward a scene reload and a player sync to their singletons.
 */
using UnityEngine;

public class CampaignDebugUtils : MonoBehaviour {
	public void ReloadCampaignScene() {
		ApplicationManager.Instance.ReloadScene(true);
	}

	public void ForceFBSync() {
		Player.Instance.ForceFBSync();
	}

}
