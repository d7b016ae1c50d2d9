/*
 * Scales and moves a background sprite with the main camera to give a sense of depth. Start sizes
 * it so its height matches the fully zoomed-out view, and can pin its corner to the playable
 * area's bottom-left. LateUpdate rescales and blurs it when the zoom amount changes, and shifts it
 * by a fraction of the camera position when the camera moves.
 */
using UnityEngine;

public class Parallax : MonoBehaviour {

	public float scaleZoomFactor;
	public float blurWithZoom;
	public float horizontalPanFactor;
	public float verticalPanFactor;
	public bool ignorePan;

	CameraZoom cameraZoom;
	CameraFitter cameraFitter;
	float initialScale;

	Vector3 previousCameraPosition;
	float previousCameraZoomAmount;

	public bool scaleHeightToFitCamera = true;
	public bool alignBottomLeft = true;

	float maximumBlurEffect = 3;

	// Use this for initialization
	void Start () {

		cameraZoom = FindObjectOfType<CameraZoom>();
		cameraFitter = Camera.main.GetComponent<CameraFitter>();

		var spriteRenderer = GetComponent<SpriteRenderer>();
		if (scaleHeightToFitCamera) {
			float spriteHeight = spriteRenderer.bounds.size.y;
			float cameraHeight = cameraFitter.MaximumOrtographicSize * 2;
			var newScale = cameraHeight / spriteHeight;

			newScale = newScale + 0.15f; // Fix offsets in campaign bg

			transform.localScale = new Vector3(newScale, newScale, 1);
		}

		if (alignBottomLeft) {
			var xPos = cameraFitter.PlayableArea.xMin;
			var yPos = cameraFitter.PlayableArea.yMin;

			transform.localPosition = new Vector2(xPos, yPos);
		}

		// The scale after fitting is the base for all later zoom scaling.
		initialScale = transform.localScale.x;
	}

	// Update is called once per frame
	void LateUpdate () {
		cameraFitter.PlayableArea.DebugDraw();
		float cameraZoomAmount = cameraZoom.ZoomAmount;
		float zoomProgress = cameraZoom.ZoomProgress; // from 0 to 1

		if (cameraZoomAmount != previousCameraZoomAmount) {
			//Scale the parallax
			if (scaleZoomFactor > 0) {
				// With a factor of 1, scale is inversely proportional to zoom. For example, zoom
				// amount 2, progress 1 and factor 2 give initialScale/4.
				float newScaled = initialScale / (cameraZoomAmount * Mathf.Lerp(1, scaleZoomFactor, zoomProgress));

				transform.localScale = new Vector3(newScaled, newScaled, 1);
			}		

			//Blur the mipmap
			float newBlurAmount = zoomProgress * blurWithZoom * maximumBlurEffect;
			// Unity's material property returns this renderer's own material instance, so each
			// layer blurs independently.
			GetComponent<SpriteRenderer>().material.SetFloat("_MipmapLevel", newBlurAmount);
		}

		// Returning here also skips storing the previous values, so for these layers the zoom
		// branch runs again every frame.
		if (ignorePan) {
			return;
		}

		//Pan the parallax
		if (Camera.main.transform.position != previousCameraPosition) {

			var newPosition = transform.position;
			// A factor of 1 keeps the layer fixed to the camera, and 0 leaves it in place.
			newPosition.x = Camera.main.transform.position.x * horizontalPanFactor;
			newPosition.y = Camera.main.transform.position.y * verticalPanFactor;

			transform.position = newPosition;
		}

		previousCameraPosition = Camera.main.transform.position;
		previousCameraZoomAmount = cameraZoomAmount;
	}
}
