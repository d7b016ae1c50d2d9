/*
 * Drives the main camera's orthographic zoom from a two-finger pinch, the mouse wheel or direct
 * requests, clamped between a minimum size and the fitter's maximum. The touch handlers track two
 * viewport positions and a finger count. When the count reaches two, the starting distance and
 * size are captured and zoom-started fires. Finger moves only flag a pending update, which Update
 * applies once per frame. Wheel input and ZoomTo calls run a coroutine, one at a time, that eases
 * the size and optionally the position toward a target.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;

public class CameraZoom : MonoBehaviour {
	public event UnityAction OnZoomStarted = delegate {};
	public event UnityAction OnZoomEnded = delegate {};

	public CameraFitter cameraFitter;

	public float minimumOrtographicSize = 5;

	bool startedZoomWithMouseWheel = false;
	bool shouldUpdateZoom = false;

	IEnumerator cameraZoomCoRoutine = null;

	Vector2 firstFingerPosition;
	Vector2 secondFingerPosition;
	float fingersInitialDistance;
	float cameraInitialOrthographicSize;

	/// <summary>
	/// Both start handlers raise this count and both stop handlers lower it; pinch logic runs only
	/// while it equals two.
	/// </summary>
	int numberOfFingersDown;
	bool iSFirstFingerDown;
	bool iSSecondFingerDown;

	//Inputs
	void OnInputCaptureStart(TouchCaptureScript.InputCoords inputCoords) {
		iSFirstFingerDown = true;

		AGLog.sLog(AGLog.Topic.Touch, "CameraZoom - OnInputCaptureStart");

		firstFingerPosition = inputCoords.viewport;

		numberOfFingersDown++;
		// Whichever finger arrives second captures the baseline distance and size that the pinch
		// is measured against.
		if (numberOfFingersDown == 2) {
			fingersInitialDistance = (secondFingerPosition - firstFingerPosition).magnitude;

			cameraInitialOrthographicSize = Camera.main.orthographicSize;

			OnZoomStarted();
		}
	}

	void OnInputCaptureMoved(TouchCaptureScript.InputCoords inputCoords) {
		firstFingerPosition = inputCoords.viewport;

		if (numberOfFingersDown == 2) {
			UpdateZoom();
		}
	}

	void OnInputCaptureStop(TouchCaptureScript.InputCoords inputCoords) {
		iSFirstFingerDown = false;

		AGLog.sLog(AGLog.Topic.Touch, "CameraZoom - OnInputCaptureStop");

		numberOfFingersDown--;
		firstFingerPosition = inputCoords.viewport;

		// Going from two fingers to one ends the pinch; going from one to zero fires nothing.
		if (numberOfFingersDown == 1) {
			OnZoomEnded();
		}
	}

	//The second finger
	void OnSecondInputCaptureStart(TouchCaptureScript.InputCoords inputCoords) {
		iSSecondFingerDown = true;

		AGLog.sLog(AGLog.Topic.Touch, "CameraZoom - OnSecondInputCaptureStart");

		numberOfFingersDown++;

		secondFingerPosition = inputCoords.viewport;

		if (numberOfFingersDown == 2) {
			fingersInitialDistance = (secondFingerPosition - firstFingerPosition).magnitude;

			cameraInitialOrthographicSize = Camera.main.orthographicSize;

			OnZoomStarted();
		}
	}

	void OnSecondInputCaptureMoved(TouchCaptureScript.InputCoords inputCoords) {
		secondFingerPosition = inputCoords.viewport;

		if (numberOfFingersDown == 2) {
			UpdateZoom();
		}
	}

	void OnSecondInputCaptureStop(TouchCaptureScript.InputCoords inputCoords) {
		iSSecondFingerDown = false;

		AGLog.sLog(AGLog.Topic.Touch, "CameraZoom - OnSecondInputCaptureStop");

		numberOfFingersDown--;
		secondFingerPosition = inputCoords.viewport;

		if (numberOfFingersDown == 1) {
			
			OnZoomEnded();
		}
	}

	void UpdateZoom() {
		// Several move events in one frame therefore produce a single size change in HandleZoom.
		shouldUpdateZoom = true;
	}

	void Update() {
		HandleZoom();
	}

	public float ZoomAmount { 
		get { 
			// The value is above 1 when zoomed in: a maximum of 10 and a current size of 5 give 2.
			return cameraFitter.MaximumOrtographicSize / Camera.main.orthographicSize;
        } 
    }

	//Goes from 0 (most zoomed out) to 1 (most zoomed in)
	public float ZoomProgress { 
		get { 
			// For example, minimum 5, maximum 10 and current 7.5 give 1 - 2.5/5 = 0.5.
			return 1 - (Camera.main.orthographicSize - minimumOrtographicSize) / (cameraFitter.MaximumOrtographicSize - minimumOrtographicSize);
        } 
    }

	public float GetClampedOrthographicSize(float desiredOrthographicSize) {
		return Mathf.Clamp(desiredOrthographicSize, minimumOrtographicSize, cameraFitter.MaximumOrtographicSize);
	}

	public void ZoomTo(float destOrthographicSize, Vector2 position) {
		// Stopping the running coroutine first leaves a single animation driving the camera.
		if (cameraZoomCoRoutine != null) {
			StopCoroutine(cameraZoomCoRoutine);
			cameraZoomCoRoutine = null;
		}

		// This overload does not clamp the target itself; the coroutine clamps each step.
		cameraZoomCoRoutine = ZoomCameraCoroutine(Camera.main, destOrthographicSize, zoomAnimationDurationInSeconds, position);
		StartCoroutine(cameraZoomCoRoutine);
	}

	void ZoomTo(float destOrthographicSize) {
		if (cameraZoomCoRoutine != null) {
			StopCoroutine(cameraZoomCoRoutine);
			cameraZoomCoRoutine = null;
		}

		cameraZoomCoRoutine = ZoomCameraCoroutine(Camera.main, GetClampedOrthographicSize(destOrthographicSize), zoomByWheelAnimationDurationInSeconds);
		StartCoroutine(cameraZoomCoRoutine);
	}

	IEnumerator ZoomCameraCoroutine(Camera camera, float destOrthographicSize, float duration, Vector2? position = null) {
		float t = 0;

		while (t < 1) {
			// Each step lerps from the current size with a growing t, so the approach speeds up,
			// and the loop stops once t reaches 1, about duration seconds later.
			camera.orthographicSize = GetClampedOrthographicSize(Mathf.Lerp(camera.orthographicSize, destOrthographicSize, t));

			if (position.HasValue) {
				camera.transform.Set2DPosition(Vector2.Lerp(camera.transform.position, position.Value, t));
			}
			t += Time.deltaTime / duration;

			yield return null;
		}

		// Only zooms started by the wheel end here; pinches end in the stop handlers.
		if (startedZoomWithMouseWheel) {
			startedZoomWithMouseWheel = false;

			OnZoomEnded();
		}
	}

	void HandleZoom() {
		if (shouldUpdateZoom) {
			//Zoom by pinch
			float currentFingerDistance = (secondFingerPosition - firstFingerPosition).magnitude;
			// Distances are in viewport units: fingers closing by 0.1 grow the size by 10% of its
			// starting value (zoom out), and spreading them shrinks it.
			float fingerChangeDistance = fingersInitialDistance - currentFingerDistance;

			Camera.main.orthographicSize = GetClampedOrthographicSize(cameraInitialOrthographicSize + fingerChangeDistance * cameraInitialOrthographicSize);

			shouldUpdateZoom = false;
		}
		else {

			//Zoom by wheel or PC
			float scrollWheelInput = Input.GetAxis("Mouse ScrollWheel");

			if (scrollWheelInput != 0) {
				Rect screenArea = new Rect(0, 0, Screen.width, Screen.height);

				// Scrolling with the pointer outside the window is ignored.
				if (!screenArea.Contains(Input.mousePosition)) {
					//mouse position not on screen!
					return;
				}

				if (!startedZoomWithMouseWheel) {
					startedZoomWithMouseWheel = true;

					OnZoomStarted();
				}



				// Each wheel event changes the size by one world unit whatever the scroll
				// magnitude; positive scroll lowers the size, which zooms in.
				float newOrtographicSize = GetClampedOrthographicSize(Camera.main.orthographicSize - Mathf.Sign(scrollWheelInput));

				ZoomTo(newOrtographicSize);

			}
		}
	}


	const float zoomAnimationDurationInSeconds = 2;
	const float zoomByWheelAnimationDurationInSeconds = 0.3f;
}
