// The host's part: builds scene and prefab objects in code, as Unity's editor would lay them out in a scene file.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class SceneKit
{
	// A plain object under parent (null: a scene root) with the given components
	public static GameObject Node(string name, Transform parent, params Type[] components)
	{
		GameObject gameObject = new GameObject(name);
		if (parent != null) gameObject.transform.SetParent(parent, false);
		foreach (Type type in components) gameObject.AddComponent(type);
		return gameObject;
	}

	public static T Add<T>(string name, Transform parent) where T : Component
	{
		return Node(name, parent, typeof(T)).GetComponent<T>();
	}

	// A UI object: a RectTransform first, then the components
	public static GameObject UI(string name, Transform parent, params Type[] components)
	{
		GameObject gameObject = Node(name, parent, typeof(RectTransform));
		foreach (Type type in components) gameObject.AddComponent(type);
		return gameObject;
	}

	public static T UI<T>(string name, Transform parent) where T : Component
	{
		return UI(name, parent, typeof(T)).GetComponent<T>();
	}

	// A button whose onClick is wired as the scene's inspector would wire it
	public static Button Button(string name, Transform parent, UnityAction onClick = null)
	{
		Button button = UI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
		button.targetGraphic = button.GetComponent<Image>();
		if (onClick != null) button.onClick.AddListener(onClick);
		return button;
	}

	public static Text Text(string name, Transform parent, string text = "")
	{
		Text label = UI<Text>(name, parent);
		label.text = text;
		return label;
	}

	// The root of a prefab asset: kept under an inactive holder, so it never wakes; its copies do
	public static GameObject Prefab(string name, params Type[] components)
	{
		GameObject holder = new GameObject("Prefab " + name);
		holder.SetActive(false);
		UnityEngine.Object.DontDestroyOnLoad(holder);
		return Node(name, holder.transform, components);
	}

	// A popup's clips (on the Animator that Popup requires): Show sends PopupAnimationDidStart as it starts and PopupAnimationDidFinsh
	// as it ends; Hide is Show played backwards, its events in the reverse order (Popup takes the first as the hide's start)
	public static void PopupClips(GameObject popup)
	{
		EngineHost.SetClipEvents(popup.GetComponent<Animator>(), "Show", 0f, "PopupAnimationDidStart", "PopupAnimationDidFinsh");
		EngineHost.SetClipEvents(popup.GetComponent<Animator>(), "Hide", 0f, "PopupAnimationDidFinsh", "PopupAnimationDidStart");
	}

	// A silent sound of the given length (no sound is played here)
	public static AudioClip Clip(string name, float seconds = 0.2f)
	{
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	public static TextAsset Asset(string path)
	{
		TextAsset asset = new TextAsset(System.IO.File.ReadAllBytes(path));
		asset.name = System.IO.Path.GetFileNameWithoutExtension(path);
		return asset;
	}
}
