using UnityEngine;
using UnityEngine.UI;

public class SwitchToPlayerWithID : MonoBehaviour
{
	public InputField inputField;

	// Use this for initialization
	void Start ()
	{
		Button button = GetComponent<Button> ();
		button.onClick.AddListener (HandleButtonOnClick);

		// Hidden until the button is pressed.
		this.inputField.gameObject.SetActive (false);
	}

	void HandleButtonOnClick ()
	{
		this.inputField.gameObject.SetActive (true);
		// Clearing first stops repeated clicks from stacking handlers, so one edit triggers one
		// switch.
		this.inputField.onEndEdit.RemoveAllListeners ();
		this.inputField.onEndEdit.AddListener (OnInputFieldEndEditing);
	}

	void OnInputFieldEndEditing (string playerId)
	{
		// Sends the field's current text as the player's backend identifier.
		Player.Instance.DEBUG_SwitchBackendIdentifier (this.inputField.text);
	}
}
