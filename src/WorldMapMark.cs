/*
 * A world-map mark that forwards show, hide and identifier requests to a level-mark or portal-mark
 * component on the same object. It can also place the scene's lock indicator over itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(RectTransform), typeof(Animator))]
public class WorldMapMark : MonoBehaviour {
    public WorldMapMark[] connectedTo;

    public void Show(bool animated = false) {
        // RequireReceiver makes Unity log an error if no component on this object handles OnShow.
        SendMessage("OnShow", SendMessageOptions.RequireReceiver);

        if (animated) {
            GetComponent<Animator>().SetTrigger("Show");
        }
    }

    public void Hide() {
        WorldMapSPLevelMark spMark = GetComponent<WorldMapSPLevelMark>();
        if (spMark != null) {
            spMark.Hide();
        }
    }

    public void ShowLock(int amountNeeded) {
        RectTransform rectTransform = GetComponent<RectTransform>();
        // Uses the first MarkLocked found in the scene and moves it onto this mark's rect.
        MarkLocked markLocked = FindObjectOfType<MarkLocked>();

        markLocked.ShowIn(rectTransform, amountNeeded);
    }

    public string Identifier {
        get {
            WorldMapSPLevelMark spMark = GetComponent<WorldMapSPLevelMark>();
            // The level mark takes priority. Without it, a WordMapMPPortalMark is required on the
            // object.
            if (spMark != null) {
                return spMark.Identifier;
            }
            else {
                return GetComponent<WordMapMPPortalMark>().Identifier;
            }
        }
    }
}
