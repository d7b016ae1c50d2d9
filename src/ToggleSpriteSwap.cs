using UnityEngine;
using UnityEngine.UI;

public class ToggleSpriteSwap : MonoBehaviour
{
	public Toggle targetToggle;
	public Sprite selectedSprite;

	//You don't have to define this, but you might want to if your widget's 
	//graphic is something that the swapping code doesn't handle
	public Image targetImage;
	
	// Use this for initialization
	void Start ()
	{
		this.targetToggle.toggleTransition = Toggle.ToggleTransition.None;
		this.targetToggle.onValueChanged.AddListener (OnTargetToggleValueChanged);
	}
	
	void OnTargetToggleValueChanged (bool newValue)
	{
		if (targetImage == null) {
			targetImage = targetToggle.targetGraphic as Image;
		}
		if (targetImage != null) {
			if (newValue) {
				targetImage.overrideSprite = selectedSprite;
			} else {
				targetImage.overrideSprite = null;
			}
		}
	}
}
