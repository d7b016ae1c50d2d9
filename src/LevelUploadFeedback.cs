/*
 * After a successful upload, shows a popup with a single exit button that goes to the campaign
 * world map; a failed upload shows nothing.
 */
using UnityEngine;

public class LevelUploadFeedback : MonoBehaviour {
	public LevelUploader levelUploader;

	void Start () {
		levelUploader.OnLevelUploadFinished += (bool success) => {
			if (success) {
				Singleton<GenericPopup>.Instance.Show 
				("Thank you for uploading the level. You will receive coins for each like the level receives.", 
				 "Exit to world map", 
				 null, 
				 () => {
					Singleton<ApplicationManager>.Instance.GoToCampaignWorldMapScene();
				});
			}
		};
	}
}
