/*
 * Fits a UI rect to the main camera's view width, also in edit mode, once at Start.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WorldMapCameraFit : MonoBehaviour {

	// Use this for initialization
	void Start () {
		UpdateRectTransform();
	}

	void UpdateRectTransform() {
		var cam = Camera.main;

		float height = 2f * cam.orthographicSize;
		float width = height * cam.aspect;

		var rectTransform = GetComponent<RectTransform>();
		var p = rectTransform.localPosition;
		// Moves the rect left by half the camera's world width; its width then becomes its own
		// height times the aspect ratio.
		p.x = -(width / 2.0f);
		rectTransform.localPosition = p;

		var scaledSize = rectTransform.sizeDelta;
		scaledSize.x = scaledSize.y * cam.aspect;
		rectTransform.sizeDelta = scaledSize;
	}
}
