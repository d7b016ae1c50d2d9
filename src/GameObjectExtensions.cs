/*
 * Returns a GameObject's direct children, or their count, through its transform.
 */
using UnityEngine;

public static class GameObjectExtensions {
	public static GameObject[] GetChildGameObjects(this GameObject gameObject) {
		Transform transform = gameObject.transform;
		// The array is exactly childCount long and filled in sibling order.
		GameObject[] children = new GameObject[transform.childCount];
		for (int i = 0; i < children.Length; i++) {
			children[i] = transform.GetChild(i).gameObject;
		}
		return children;
	}

	public static int GetChildCount(this GameObject gameObject) {
		return gameObject.transform.childCount;
	}
}
