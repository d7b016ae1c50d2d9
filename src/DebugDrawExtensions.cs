/*
 * Draws debug lines in the scene view along the four edges of a Bounds or a Rect, each flattened
 * to one z plane.
 */
using UnityEngine;

// Draws the outline of a box or rectangle in the scene view
public static class DebugDrawExtensions {
	public static void DebugDraw(this Bounds bounds, Color color, float duration) {
		Vector3 min = bounds.min;
		Vector3 max = bounds.max;
		// Only the xy outline is drawn, at the box's center z; the box's depth is not drawn.
		DrawRectangle(new Vector3(min.x, min.y, bounds.center.z), new Vector3(max.x, max.y, bounds.center.z), color, duration);
	}

	public static void DebugDraw(this Rect rect) {
		// The Rect is drawn at z 0 in white with duration 0, so it shows for one frame only.
		DrawRectangle(new Vector3(rect.xMin, rect.yMin), new Vector3(rect.xMax, rect.yMax), Color.white, 0);
	}

	private static void DrawRectangle(Vector3 min, Vector3 max, Color color, float duration) {
		// Both added corners take min.z, so all four edges lie in one plane.
		Vector3 topLeft = new Vector3(min.x, max.y, min.z);
		Vector3 bottomRight = new Vector3(max.x, min.y, min.z);
		Debug.DrawLine(min, topLeft, color, duration);
		Debug.DrawLine(topLeft, max, color, duration);
		Debug.DrawLine(max, bottomRight, color, duration);
		Debug.DrawLine(bottomRight, min, color, duration);
	}
}
