/*
 * Makes a world map mark open the world panel for one multiplayer portal type when its button is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Vexe.Runtime.Types;

[RequireComponent(typeof(WorldMapMark))]
public class WordMapMPPortalMark : BaseBehaviour {
	public MultiplayerPortal.PortalType portalType;
	public WorldPanel worldPanel;

	public string Identifier {
		get {
			return portalType.ToString();
		}
	}

	void Awake() {
		// Expects a Button on the same object; the listener is removed again in OnDestroy.
		GetComponent<Button>().onClick.AddListener(OnClick);
	}

	void OnDestroy() {
		GetComponent<Button>().onClick.RemoveListener(OnClick);
	}

	void OnShow() {
		GetComponent<Button>().interactable = true;
	}

	public void OnClick() {
		// Has to come before Reload, which reads MultiplayerPortal.CurrentPortal to choose what to
		// load.
		MultiplayerPortal.CurrentType = portalType;
		worldPanel.GetComponent<Popup>().Show();
		worldPanel.Reload();
	}
}
