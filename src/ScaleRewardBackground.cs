/*
 * Fits the background to the parent canvas in Start, in edit mode as well. It scales uniformly so
 * the height matches, then sets the width so it covers the canvas after scaling.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScaleRewardBackground : MonoBehaviour
{
    public Canvas parentCanvas;

    // Use this for initialization
    void Start()
    {
        UpdateRectTransform();
    }

    void UpdateRectTransform()
    {
        var thisRectTransform = GetComponent<RectTransform>();
        Vector2 parentRect = parentCanvas.GetComponent<RectTransform>().sizeDelta;

        Vector2 rect = thisRectTransform.sizeDelta;
        var myAspectRatio = parentRect.y / rect.y;

        thisRectTransform.localScale = new Vector2(myAspectRatio, myAspectRatio);
        var newRect = thisRectTransform.sizeDelta;
        // For example, a 1920x1080 canvas and a background 540 high give a scale of 2, so the
        // width becomes 960 and spans 1920 once scaled.
        newRect.x = parentRect.x / myAspectRatio;
        thisRectTransform.sizeDelta = newRect;

    }
}
