/*
 * Tints a graphic with a fixed colour while the toggle is on, and puts back the graphic's colour
 * from Start when it turns off.
 */
using UnityEngine;
using UnityEngine.UI;

public class BetterToggleColorTint : MonoBehaviour
{
	public UnityEngine.UI.BetterToggle targetToggle;
	public UnityEngine.UI.Graphic targetGraphic;
	public Color tint;
	private Color originalTintColor;

	// Use this for initialization
	void Start ()
	{
		this.targetToggle.toggleTransition = BetterToggle.ToggleTransition.None;
		this.targetToggle.onValueChanged.AddListener (OnTargetToggleValueChanged);
		// The colour is read only once, at Start, so turning the toggle off always restores this
		// value.
		originalTintColor = this.targetGraphic.color;
	}

	void OnTargetToggleValueChanged (bool newValue)
	{
		if (newValue) {
			this.targetGraphic.color = tint;
		} else {
			this.targetGraphic.color = originalTintColor;
		}
	}
}
