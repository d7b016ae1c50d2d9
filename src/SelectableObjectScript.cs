using UnityEngine;

/// <summary>
/// Added to every placed element: a touch on the element selects it (or tells the selection manager that
/// the player tried to select it while it can not be selected), and the selection connects the element controls to it
/// </summary>
public class SelectableObjectScript : MonoBehaviour
{
	private SelectionManager selectionManager;

	private void OnInputCaptureStart (TouchCaptureScript.InputCoords inputCoords) {

		if (selectionManager == null) {
			selectionManager = FindObjectOfType<SelectionManager> ();
		}

		// the message also reaches a disabled script: disabled means not selectable now
		if (enabled) {
			selectionManager.Select (gameObject);
		} else {
			selectionManager.UserTriedToSelectUnselectableObject (gameObject);
		}
	}

	private void OnSelected () {
		ElementControlHelper.instance.ConnectToGameObject (gameObject);
	}

	private void OnUnselected () {
		ElementControlHelper.instance.Unconnect ();
	}
}
