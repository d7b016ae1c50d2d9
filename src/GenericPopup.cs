/*
 * Singleton yes/no dialog that fills in a title and button labels, hands the callbacks to its
 * Popup and plays it. On Start it moves itself under the PopupCanvas.
 */
using Vexe.Runtime.Types;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[Prefab("Generic Popup")]
public class GenericPopup : Singleton<GenericPopup> {
	public Popup popup;
	public Text TitleTextElement;
	public Text ConfirmButtonTextElement;
	public Text CancelButtonTextElement;
	public Button ConfirmButton;
	public Button CancelButton;
	
	public string Title {
		get {
			return TitleTextElement.text;
		}
		set {
			TitleTextElement.text = value;
		}
	}

	public string ConfirmButtonText {
		get {
			return ConfirmButtonTextElement.text;
		}
		set {
			ConfirmButtonTextElement.text = value;
			// A null label hides the confirm button.
			ConfirmButton.gameObject.SetActive(value != null);
		}
	}
	
	public string CancelButtonText {
		get {
			return CancelButtonTextElement.text;
		}
		set {
			CancelButtonTextElement.text = value;
			CancelButton.gameObject.SetActive(value != null);
		}
	}

	void Start() {
		// With worldPositionStays false, the object keeps its local layout values instead of its
		// world position under the new parent.
		gameObject.transform.SetParent(PopupCanvas.Instance.transform, false);
	}

	[Show]
	public void Show (string title, string yesButtonText, string noButtonText, 
	                  UnityAction onYesClicked, UnityAction onNoClicked) {
		Title = title;
		ConfirmButtonText = yesButtonText;
		CancelButtonText = noButtonText;
		// This extends the setter's null check so that an empty string also hides the cancel
		// button: both null and "" hide it.
		CancelButton.gameObject.SetActive(!string.IsNullOrEmpty(noButtonText));
		popup.OnYesButtonClickedAction = onYesClicked;
		popup.OnNoButtonClickedAction = onNoClicked;
		popup.Show();
	}

	[Show]
	public void Show(string title, string yesButtonText, string noButtonText, 
	                 UnityAction onYesClicked) {
		// Passes an empty delegate rather than null, so the Popup's no action is a no-op.
		Show(title, yesButtonText, noButtonText, onYesClicked, delegate {});
	}
}
