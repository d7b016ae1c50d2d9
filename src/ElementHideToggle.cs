/*
 * Lets a touch move this element between its parent ElementPlacer's layout root and solution root,
 * and tints it to match. A capture stop toggles only if a capture start came first. The overlay is
 * dark while the element sits under the layout root, white otherwise, and is cleared on disable.
 */
using UnityEngine;

[RequireComponent(typeof(ElementSandboxRenderer))]
public class ElementHideToggle : MonoBehaviour {
	private bool touchInside;
	private ElementPlacer elementPlacer;
	private ElementSandboxRenderer elementRenderer;

	// Use this for initialization
	void Awake () {
		elementPlacer = GetComponentInParent<ElementPlacer> ();
		elementRenderer = GetComponent<ElementSandboxRenderer> ();
		UpdateStateUI ();
	}

	void OnEnable(){
		UpdateStateUI ();
	}

	void OnInputCaptureStart(TouchCaptureScript.InputCoords inputCoords){
		if (!enabled)
			return;

		touchInside = true;
	}

	void OnInputCaptureStop(TouchCaptureScript.InputCoords inputCoords) {
		if (!enabled)
			return;

		// A stop with no start seen first does nothing, so a release that began elsewhere never
		// toggles.
		if (!touchInside)
			return;	
		
		touchInside = false;

		ToggleHideFromPlayer ();	
	}

	void ToggleHideFromPlayer(){
		if (elementPlacer == null) {
			elementPlacer = GetComponentInParent<ElementPlacer> ();
		}

		if (elementPlacer.isElementInLayout (this.gameObject)) {
			elementPlacer.MoveElementToSolution (this.gameObject);
		} else {
			elementPlacer.MoveElementToLayout (this.gameObject);
		}

		UpdateStateUI ();
	}

	void FadeOut(){
		elementRenderer.ShowWhiteOverlay ();
	}

	void FadeIn(){
		elementRenderer.ShowDarkOverlay ();
	}

	void ResetOverlay(){
		elementRenderer.HideOverlay ();	
	}

	void OnDisable(){
		ResetOverlay ();
	}

	/// <summary>
	/// The overlay is chosen by the element's current parent, so call this again after any
	/// re-parenting.
	/// </summary>
	void UpdateStateUI(){
		if (elementPlacer.isElementInLayout(this.gameObject)) {
			FadeIn ();
		} else {
			FadeOut ();
		}
	}
}
