using UnityEngine;
using UnityEngine.UI;

// Animates a button (or toggle) in and out; a hidden button can not be pressed
public class ButtonAnimator : MonoBehaviour
{
	private Animator animator;
	private Selectable selectable;

	void Awake()
	{
		animator = GetComponent<Animator>();
		selectable = GetComponent<Selectable>();
	}

	public void Show()
	{
		SetShown(true);
	}

	public void Hide()
	{
		SetShown(false);
	}

	void SetShown(bool shown)
	{
		if (animator != null)
		{
			animator.ResetTrigger(shown ? "Hide" : "Show");
			animator.SetTrigger(shown ? "Show" : "Hide");
		}
		if (selectable != null)
		{
			selectable.interactable = shown;
		}
	}
}
