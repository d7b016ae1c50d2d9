using UnityEngine;

public static class TransformExtensions {
	public static void DestroyChildren(this Transform transform) {
		for (int i = 0; i < transform.childCount; i++) {
			Object.Destroy(transform.GetChild(i).gameObject);
		}
	}

	// Moves the transform in the xy plane, keeping its z
	public static void Set2DPosition(this Transform transform, Vector2 position) {
		transform.position = new Vector3(position.x, position.y, transform.position.z);
	}
}
