/*
 * Uploads the current level to the server behind a loading screen, after syncing it from the
 * scene. UploadLevel drives the flow and reports success through OnLevelUploadFinished.
 * UploadLevelRoutine posts the player, portal, level binary and a screenshot, then leaves its
 * outcome in Error and UploadLevelJSONObject for UploadLevel to read once it finishes. For a level
 * that was local, a successful upload stores the returned backend identifier and deletes the local
 * file.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.Events;


public class LevelUploader : MonoBehaviour {
    
	public LevelManager levelManager;
	/// <summary>
	/// Starts as an empty handler so it can be invoked with no listener attached.
	/// </summary>
	public UnityAction<bool> OnLevelUploadFinished = (success) =>{};

	public string Error {
		get;
		private set;
	}

	public LevelJSONObject UploadLevelJSONObject {
		get;
		private set;
	}
	
	void Start () {
	
	}


	public void Upload() {
		StartCoroutine(UploadLevel());
	}

	IEnumerator UploadLevel() {
		Singleton<LoadingScreen>.Instance.Show();
		levelManager.UpdateLevelFromScene();

		Level levelToUpload = levelManager.CurrentLevel;
		// Checked before uploading, so the later branch uses the state the level had when it was
		// sent.
		bool isLocalLevel = levelToUpload.IsLocal();

		var uploadLevelRoutine = StartCoroutine(UploadLevelRoutine(levelToUpload, Singleton<Player>.Instance, MultiplayerPortal.CurrentPortal));
		yield return uploadLevelRoutine;

		if (Error == null) {
			if (isLocalLevel) {
				var uploadLevelJSONObject = UploadLevelJSONObject;
				levelToUpload.backendIdentifier = uploadLevelJSONObject.backendIdentifier;
				File.Delete(Singleton<GameConfig>.Instance.GetLocalLevelCommunityPathForPortal(levelToUpload, MultiplayerPortal.CurrentPortal));
			}
			
			Singleton<Player>.Instance.OnLevelUploaded();
		}else{
			MessageOverlay.ShowIternetConnectionProblemsMessage();
		}

		Singleton<LoadingScreen>.Instance.Hide();

		OnLevelUploadFinished(Error == null);
	}

	IEnumerator UploadLevelRoutine(Level level, Player createdBy, MultiplayerPortal portal) {
		var form = new WWWForm();
		form.AddPlayerId(createdBy);
		// A level id is sent only when the level already has one.
		if (level.HasBackendIdentifier()) {
			form.AddLevelId(level);
		}
		form.AddPortalId(portal);

		using (MemoryStream ms = new MemoryStream()) {
			// The writer is disposed before ToArray so any buffered data has reached the stream.
			using (BinaryWriter bw = new BinaryWriter(ms)) {
				level.ToBinaryWriter(bw);
			}
			form.AddBinaryData("file", ms.ToArray());
		}

		CameraLevelScreenshot ss = Camera.main.GetComponent<CameraLevelScreenshot> ();

		byte [] levelPreviewImageBytes = ss.TakeLevelScreenshot(false);

		form.AddBinaryData("image", levelPreviewImageBytes, "image.png", "image/png");
        
		Singleton<AGLog>.Instance.Log ("Uploading level to server");
		WWW www = new WWW (Singleton<GameConfig>.Instance.ServerUploadLevelURL, form);
		yield return www;
		if (!string.IsNullOrEmpty (www.error)) {
			Singleton<AGLog>.Instance.LogError (www.error);
			Error = www.error;
			yield return  www.error;
		} else {
			UploadLevelJSONObject = new LevelJSONObject(www.text);
			Singleton<AGLog>.Instance.Log ("Level Uploaded sucessfully : " + www.text);
			Error = null;
			yield return  null;
		}
	}
}
