using System;
using UnityEngine;
using Vexe.Runtime.Types;

// Base of the game's single-instance components. Instance is the existing one, else the one on
// the Resources prefab named by the class's [Prefab] (several singletons share a prefab), else a new
// GameObject with T; both are kept across scenes. Subclasses define their own Awake and Start.
public class Singleton<T> : BaseBehaviour where T : MonoBehaviour {

	// Unity's == null also holds once the instance was destroyed, so a destroyed one is looked up again
	private static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<T>();
			}
			if (instance == null) {
				instance = InstantiateFromPrefab();
			}
			if (instance == null) {
				GameObject singletonGameObject = new GameObject(typeof(T).Name);
				// Kept across scene loads, like the prefab copy, so later Instance calls keep
				// returning this object.
				DontDestroyOnLoad(singletonGameObject);
				instance = singletonGameObject.AddComponent<T>();
			}
			return instance;
		}
	}

	private static T InstantiateFromPrefab() {
		PrefabAttribute prefabAttribute = (PrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute));
		if (prefabAttribute == null) {
			return null;
		}
		GameObject prefab = Resources.Load(prefabAttribute.Name) as GameObject;
		if (prefab == null) {
			return null;
		}
		GameObject singletonGameObject = Instantiate(prefab);
		DontDestroyOnLoad(singletonGameObject);
		// Null when the prefab has no T. Instance then builds a bare GameObject, and this prefab
		// copy stays in the scene.
		return singletonGameObject.GetComponent<T>();
	}
}
