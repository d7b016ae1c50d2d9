/*
 * A singleton tagged with the "Popup canvas" Prefab attribute and with no members of its own.
 * SettingsPopup parents itself under its instance.
 */
using UnityEngine;

[Prefab("Popup canvas")]
public class PopupCanvas : Singleton<PopupCanvas>
{
	// singleton
}
