using UnityEngine;

/// <summary>
/// The purpose of this class is to forward the input capture messages of a dragging object to its parent
/// </summary>
public class ElementSelectionExtension : MonoBehaviour
{
	private GameObject target;

	private void OnInputCaptureStart (TouchCaptureScript.InputCoords inputCoords) {

		if (target == null) {
			target = transform.parent.gameObject;
		}

		// send message to parent
		target.SendMessage ("OnInputCaptureStart", inputCoords, SendMessageOptions.DontRequireReceiver);
	}

	private void OnInputCaptureMoved (TouchCaptureScript.InputCoords inputCoords) {

		target.SendMessage ("OnInputCaptureMoved", inputCoords, SendMessageOptions.DontRequireReceiver);
	}
	
	private void OnInputCaptureStop (TouchCaptureScript.InputCoords inputCoords) {

		target.SendMessage ("OnInputCaptureStop", inputCoords, SendMessageOptions.DontRequireReceiver);
	}

	private void OnSecondInputCaptureStart (TouchCaptureScript.InputCoords inputCoords) {

		if (target == null) {
			target = transform.parent.gameObject;
		}

		// send message to parent
		target.SendMessage ("OnSecondInputCaptureStart", inputCoords, SendMessageOptions.DontRequireReceiver);

	}
	
	private void OnSecondInputCaptureMoved (TouchCaptureScript.InputCoords inputCoords) {

		target.SendMessage ("OnSecondInputCaptureMoved", inputCoords, SendMessageOptions.DontRequireReceiver);
	}
	
	private void OnSecondInputCaptureStop (TouchCaptureScript.InputCoords inputCoords) {

		target.SendMessage ("OnSecondInputCaptureStop", inputCoords, SendMessageOptions.DontRequireReceiver);
	}


}
