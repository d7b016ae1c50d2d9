/*
 * Deletes the level picked in a toggle group. A local level is deleted as a file, and a live level
 * through a server request. While the deletion runs, the button is disabled and shows
 * "Deleting...". Afterward the label and button are restored. Listeners are told about the deleted
 * entry on success, and an internet-problems message is shown on failure. Each delete routine
 * yields a bool as its last value, and that bool is read back as the result.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.IO;

[RequireComponent(typeof(Button))]
public class DeleteLevelButton : MonoBehaviour {
	public BetterToggleGroup levelToggleGroup;
	public Text buttonText;

	/// <summary>
	/// Starting with an empty handler lets the routine call Invoke without a null check.
	/// </summary>
	public UnityAction<CreatedLevelEntry> OnLevelDeleted = (CreatedLevelEntry deletedEntry) => {

	};
	
	Button button;
	string buttonTextOriginalString;
	
	void Start() {
		buttonTextOriginalString = buttonText.text;
		button = GetComponent<Button>();
		button.onClick.AddListener(HandleOnButtonClick);
	}
	
	void HandleOnButtonClick() {
		StartCoroutine(DeleteLevelRoutine());
	}

	IEnumerator DeleteLevelRoutine() {
		buttonText.text = "Deleting...";
		button.interactable = false;
		// Assumes a toggle is selected and that it carries a CreatedLevelEntry.
		CreatedLevelEntry levelEntry = levelToggleGroup.SelectedToggle.GetComponent<CreatedLevelEntry>();

		Coroutine<bool> deleteOperation = null;
		if (levelEntry.IsLiveLevel) {
			deleteOperation = this.StartCoroutine<bool>(DeleteLiveLevel(levelEntry.LiveLevelJSONObject));
		}
		else {
			deleteOperation = this.StartCoroutine<bool>(DeleteLocalLevel(levelEntry.LocalLevel));
		}

		// Waits for the delete routine to finish before its result is read.
		yield return deleteOperation.coroutine;

		buttonText.text = buttonTextOriginalString;
		button.interactable = true;

		if (deleteOperation.Value) {
			OnLevelDeleted.Invoke(levelEntry);
		}
		else {
			MessageOverlay.ShowIternetConnectionProblemsMessage();
		}
	}
	
	IEnumerator DeleteLocalLevel(Level level) {
		File.Delete(level.localPath);
		// File.Delete throws no exception when the file is missing, so a local delete reports
		// success unless some other error is thrown.
		yield return true;
	}

	IEnumerator DeleteLiveLevel(LevelJSONObject levelJson) {
		var form = new WWWForm();
		form.AddLevelId(levelJson);
		form.AddPlayerId(Singleton<Player>.Instance);

		var levelDeleteWWW = new AGWWW(Singleton<GameConfig>.Instance.ServerDeleteLevelURL, form);
		yield return levelDeleteWWW.Perform(this);

		// The result is true unless the request flagged an error.
		yield return !levelDeleteWWW.errorOcurred;
	}
}
