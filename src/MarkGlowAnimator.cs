using UnityEngine;
using UnityEngine.UI;

// Shows the level mark's new sprite with a glow
[RequireComponent(typeof(Image), typeof(Animator))]
public class MarkGlowAnimator : MonoBehaviour
{
	public void ShowGlow(Sprite markSprite)
	{
		GetComponent<Image>().sprite = markSprite;
		GetComponent<Animator>().SetTrigger("Glow");
	}
}
