/*
 * Captures a PNG image of the level through the main camera. It first saves the camera's position
 * and orthographic size, then refits the camera through CameraFitter. Next it hides the canvases,
 * the auxiliary lines, the background and, unless asked to show them, the solution elements. It
 * renders one frame into an off-screen render texture, reads the pixels back and encodes them as
 * PNG. It then restores the camera, the canvases and the auxiliary lines, and re-activates the
 * background and every solution element.
 */
using System.IO;
using UnityEngine;

[RequireComponent(typeof(CameraFitter))]
public class CameraLevelScreenshot : MonoBehaviour {
	public byte[] TakeLevelScreenshot(bool showSolution = false) {

		Vector3 originalCameraPosition = Camera.main.transform.position;
		float originalOrtographicSize = Camera.main.orthographicSize;

		var elementPlacer = FindObjectOfType<ElementPlacer>();
		cameraFitter.FitCameraToLevelBounds();
		cameraFitter.EnsureCameraPositionIsWithinBounds();

		Canvas[] canvases = FindObjectsOfType<Canvas>();
		// Each canvas's enabled flag is stored at the same index as the canvas, so the restore
		// loop further down can give every canvas its own previous state back.
		bool[] previousCavasEnableState = new bool[canvases.Length];
		int iAux = 0;
		foreach (var canvas in canvases) {
			previousCavasEnableState[iAux++] = canvas.enabled;
			canvas.enabled = false;
		}

		//Aux Lines
		GameObject auxLines = GameObject.FindGameObjectWithTag("AuxiliarGraphicsAreaTag");
		var auxLinesWasActive = auxLines.activeSelf;
		auxLines.SetActive(false);

		//The background
		var layersToHide = GameObject.FindGameObjectWithTag("LevelBackgroundLayers");
		layersToHide.SetActive(false);

		//Hide solutions unless they are to be shown
		var solutionElements = elementPlacer.GetAllSolutionElements();
		foreach (var solutionElement in solutionElements) {
			solutionElement.SetActive(showSolution);
		}

		// The render texture has the screen's size and a 24-bit depth buffer, so the read at the
		// full screen rectangle covers it exactly.
		RenderTexture newRenderTexture = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);
		newRenderTexture.Create();
		Camera.main.targetTexture = newRenderTexture;
		//Call render
		Camera.main.Render();
		// ReadPixels copies from RenderTexture.active, so this assignment has to come before the
		// read.
		RenderTexture.active = newRenderTexture;
		Texture2D screenshotTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);

		screenshotTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		// The camera is pointed back at the screen before the render texture is destroyed.
		Camera.main.targetTexture = null;
		RenderTexture.active = null;
		Destroy(newRenderTexture);

		// Only the encoded PNG bytes outlive this method; both textures are destroyed.
		var playerScreenshotBytes = screenshotTexture.EncodeToPNG();
		Destroy(screenshotTexture);

		//Show back the solutions
		foreach (var solutionElement in solutionElements) {
			solutionElement.SetActive(true);
		}

		//Reestablish
		iAux = 0;
		foreach (var canvas in canvases) {
			canvas.enabled = previousCavasEnableState[iAux++];
		}

		auxLines.SetActive(auxLinesWasActive);

		layersToHide.SetActive(true);
		Camera.main.transform.position = originalCameraPosition;
		Camera.main.orthographicSize = originalOrtographicSize;

		return playerScreenshotBytes;
	}
	
	// Use this for initialization
	void Start () {
		// cameraFitter is set only here, so TakeLevelScreenshot depends on Start having run.
		cameraFitter = GetComponent<CameraFitter>();
	}
	#region Private Fields 
	CameraFitter cameraFitter;
	#endregion
}
