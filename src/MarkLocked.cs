/*
 * A lock marker showing how many gems are needed. ShowIn moves it under a given rect and updates
 * the count. Start refreshes the text too, also in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;
using Vexe.Runtime.Types;

[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class MarkLocked : BaseBehaviour
{
    public int numberOfGemsNeeded;
    public Text numberOfGemsNeededText;

    public void ShowIn(RectTransform parent, int numberOfGemsNeeded)
    {
        // Passing false keeps its local layout relative to the new parent.
        GetComponent<RectTransform>().SetParent(parent, worldPositionStays: false);
        this.numberOfGemsNeeded = numberOfGemsNeeded;
        UpdateNeededGemsText();
    }
    
	// Use this for initialization
	void Start ()
	{
        UpdateNeededGemsText();
    }

    void UpdateNeededGemsText()
    {
        // The text reference is optional; without it the count is only stored.
        if (numberOfGemsNeededText != null)
        {
            numberOfGemsNeededText.text = numberOfGemsNeeded.ToString();
        }
    }
}
