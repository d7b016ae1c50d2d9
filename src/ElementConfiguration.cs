/*
 * Holds an element's type, icon and whether it may rotate or flip. It also tracks the flip state,
 * mirroring the transform's x scale on each flip unless defaultFlipBehaviour is off.
 */
using UnityEngine;

public class ElementConfiguration : MonoBehaviour {

	public ElementType type;
	public bool isRotatable;
	public bool isFlippable;
	public Sprite icon;

	public bool defaultFlipBehaviour = true;

	private bool isCurrentlyFlipped = false;
	public bool IsElementFlipped { get { return isCurrentlyFlipped; } }

	//Method for Flip Button
	void flipButtonPressed()
	{
		isCurrentlyFlipped = !isCurrentlyFlipped;
		if( defaultFlipBehaviour )
		{
			//Reverse scale
			Vector3 newScale = transform.localScale;
			newScale.x *= -1;
			transform.localScale = newScale;
		}
	}

}
