/*
 * Reveals a hidden input field when clicked, then plays the community level whose id is entered
 * when editing ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayLevelWithIDButton : MonoBehaviour
{
	public InputField inputField;

	// Use this for initialization
	void Start ()
	{
		var button = GetComponent<Button> ();
		button.onClick.AddListener (HandleButtonOnClick);

		this.inputField.gameObject.SetActive (false);
	}

	void HandleButtonOnClick ()
	{
		this.inputField.gameObject.SetActive (true);
		// Clearing the listeners first stops repeated clicks from registering the handler several
		// times.
		this.inputField.onEndEdit.RemoveAllListeners ();
		this.inputField.onEndEdit.AddListener (OnInputFieldEndEditing);
	}

	void OnInputFieldEndEditing (string levelId)
	{
		CommunityLevelIterator.Instance.PlayLevelById( levelId );
	}
}
