/*
 * Inspector-invokable helper that asks for confirmation and, on yes, leaves for the campaign world
 * map; choosing no does nothing.
 */
using UnityEngine;
using Vexe.Runtime.Types;

public class PopupManager : BaseBehaviour {

	[Show]
	public void ShowExitToWorldMapPopup() {
		Singleton<GenericPopup>.Instance.Show("Exit to world map?", 
		                                      "yes", 
		                                      "no", delegate {
			Singleton<ApplicationManager>.Instance.GoToCampaignWorldMapScene();
		});
	}
}
