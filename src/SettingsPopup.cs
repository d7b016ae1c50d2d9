/*
 * A singleton settings popup tagged with the "Settings Popup" Prefab attribute. In Start it moves
 * under the PopupCanvas instance, and passing false keeps its local layout values instead of its
 * world position. Show forwards to the assigned Popup.
 */
using UnityEngine;

[Prefab("Settings Popup")]
public class SettingsPopup : Singleton<SettingsPopup> 
{
	public Popup popup;

	void Start()
	{
		gameObject.transform.SetParent(PopupCanvas.Instance.transform, false);
	}

	public void Show() 
	{
		popup.Show();
	}

}
