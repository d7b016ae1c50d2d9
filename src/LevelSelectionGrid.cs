/*
 * Level picker grid. On its first call, Show makes the CanvasGroup visible, builds one entry per
 * created level by cloning templateItem, and binds each grid child's Button to report its level
 * path to the caller. It then loads each level's PNG preview into the entry's last Image, one
 * after another, in a coroutine. Hide makes the group invisible and non-interactive.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using System.IO;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Color = UnityEngine.Color;

public class LevelSelectionGrid : MonoBehaviour {
	// user for instantiation
	public RectTransform grid;
	public RectTransform templateItem;
	private CanvasGroup group;
	private bool alreadyLoaded;
	private string[] levelPaths;
	
	void Start() {
		Hide();
	}
	
	void Update() {
		
	}
	
	public void Show(UnityAction<string> selectionCallback) {
		group = GetComponent<CanvasGroup>();
		group.interactable = true;
		group.blocksRaycasts = true;
		group.alpha = 1;
		var allImagePaths = new List<string>();
		var allImages = new List<Image>();
		if (!alreadyLoaded) {
			// Entries and previews are created only once; later calls pass empty lists to
			// LoadImages and just rebind the buttons.
			levelPaths = LevelManager.AllCreatedLevelPaths();
			foreach(var levelPath in levelPaths) {
				var entry = Instantiate(templateItem.transform);
				entry.transform.SetParent(grid, false);
				var images = entry.GetComponentsInChildren<UnityEngine.UI.Image>();
				var imageReferece = images[images.Length - 1];
				allImagePaths.Add(Path.ChangeExtension(levelPath, "png"));
				allImages.Add(imageReferece);
			}
			alreadyLoaded = true;
		}
		// Child i is paired with levelPaths[i], so the grid must hold exactly the created entries,
		// in the same order.
		for (int index = 0, length = grid.childCount; index < length; index++) {
			var entry = grid.GetChild(index);
			var button = entry.GetComponent<Button>();
			button.onClick.RemoveAllListeners();
			var levelPath = levelPaths[index];
			// levelPath is a fresh local in each iteration, so each closure reports its own path.
			button.onClick.AddListener(delegate {
				selectionCallback(levelPath);
			});
		}

		StartCoroutine(LoadImages(allImagePaths, allImages));
	}

	IEnumerator LoadImages(List<string> pathsToLoadFrom, List<Image> imagesToLoadTo) {
		var index = 0;
		while (index < pathsToLoadFrom.Count) {
			yield return StartCoroutine(LoadImage(pathsToLoadFrom[index], imagesToLoadTo[index]));
			index++;
		}
	}

	IEnumerator LoadImage(string path, Image target) {
		var texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
		var www = new WWW("file://" + path);
		yield return www;
		www.LoadImageIntoTexture(texture);
		target.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		target.color = Color.white;
	}

	public void Hide() {
		group = GetComponent<CanvasGroup>();
		group.interactable = false;
		group.blocksRaycasts = false;
		group.alpha = 0;
	}
}
