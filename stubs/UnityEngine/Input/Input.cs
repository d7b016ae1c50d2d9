// Stand-in for Unity's UnityEngine.Input, Touch and TouchPhase (the engine is not here; no device is read: the host feeds touches, mouse and scroll wheel through EngineHost).
namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static Touch[] touches = new Touch[0];
		internal static Vector3 mouse;
		internal static float scrollWheel;
		internal static int scrollWheelFrame = -1;

		public static bool multiTouchEnabled { get; set; } = true;

		// As in a fresh process: no touches, the mouse at zero, no scroll
		internal static void Reset()
		{
			touches = new Touch[0];
			mouse = Vector3.zero;
			scrollWheel = 0f;
			scrollWheelFrame = -1;
			multiTouchEnabled = true;
		}

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		public static Vector3 mousePosition { get { return mouse; } }

		// "Mouse ScrollWheel" is the scroll the host set, seen in the next frame only; every other axis is 0.
		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse ScrollWheel" && Time.frameCount == scrollWheelFrame + 1) return scrollWheel;
			return 0f;
		}
	}
}
