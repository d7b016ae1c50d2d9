/*
 * A portal toggle that shows either its rank or a locked state, based on the highest multiplayer
 * portal the player has unlocked. The state is refreshed whenever the containing popup starts
 * animating. Switching the toggle on makes this portal current and reloads the world panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommunityRankSwitchButton : MonoBehaviour
{
    public int rank;
    public MultiplayerPortal.PortalType portal;
    public Text text;
    public Sprite lockedSprite;
    public Image image;
    public Toggle toggle;
    public WorldPanel worldPanel;
    public Popup containerPopup;

	// Use this for initialization
	void Start ()
	{
        this.toggle.onValueChanged.AddListener(OnToggleValueChanged);
        containerPopup.OnPopupAnimationStarted.AddListener(OnPopupAnimationStarted);
	}

    void UpdateUI ()
    {
        var highestPunlockedMPPortalType = Player.Instance.HighesUnlockedMPPortalType;

        // Portal types are compared by order, so this button unlocks when the highest unlocked
        // type is at or above its own. With no value unlocked, every button is locked.
        if (highestPunlockedMPPortalType.HasValue && highestPunlockedMPPortalType.Value >= portal) {
            this.text.text = "Rank " + rank;
            this.image.overrideSprite = null;
            this.toggle.interactable = true;
        }
        else
        {
            this.text.text = "Locked";
            this.image.overrideSprite = lockedSprite;
            this.toggle.interactable = false;
        }

        // This only switches the toggle on. It fires OnToggleValueChanged, but the portal already
        // matches, so nothing reloads.
        if (MultiplayerPortal.CurrentType == portal) {
            this.toggle.isOn = true;
        }
    }

    void OnPopupAnimationStarted() {
        this.UpdateUI();
    }

    void OnToggleValueChanged(bool value)
    {
        // The inequality check stops a reload when the toggle is switched on for the portal that
        // is already current.
        if (value && MultiplayerPortal.CurrentType != this.portal) {
            MultiplayerPortal.CurrentType = portal;
            this.worldPanel.Reload();
        }
    }
}
