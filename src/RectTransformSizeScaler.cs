/*
 * Sizes this RectTransform to a fraction of its parent canvas, rounded to whole pixels and then
 * down to a multiple of sizeIncrement. It runs on Start, including in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class RectTransformSizeScaler : MonoBehaviour {

	public int sizeIncrement = 128;
	public float canvasSizeFactor = 0.8f;

	void Start() {
		UpdateRectTransform();
	}

	void UpdateRectTransform() {
		var canvas = GetComponentInParent<Canvas>();
		var canvasSizeDelta = canvas.GetComponent<RectTransform>().sizeDelta * canvasSizeFactor;
		var rectTransform = GetComponent<RectTransform>();
		// Integer division floors the result: a 1920x1080 canvas at 0.8 gives 1536x864, which
		// becomes 1536x768.
		float newX = Mathf.RoundToInt(canvasSizeDelta.x) / sizeIncrement * sizeIncrement;
		float newY = Mathf.RoundToInt(canvasSizeDelta.y) / sizeIncrement * sizeIncrement;
		rectTransform.sizeDelta = new Vector2(newX, newY);
	}
}
