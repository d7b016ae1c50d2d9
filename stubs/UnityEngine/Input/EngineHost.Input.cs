// The host's part (not a Unity API): what the device would report to UnityEngine.Input.
namespace UnityEngine
{
	public static partial class EngineHost
	{
		// The touches Input reports from now on (none by default); the host gives each its phase.
		public static void SetTouches(params Touch[] touches)
		{
			Input.touches = touches ?? new Touch[0];
		}

		// The mouse position Input reports from now on.
		public static void SetMouse(Vector3 position)
		{
			Input.mouse = position;
		}

		// The scroll wheel's movement, seen by Input.GetAxis("Mouse ScrollWheel") in the next frame.
		public static void SetScrollWheel(float scroll)
		{
			Input.scrollWheel = scroll;
			Input.scrollWheelFrame = Time.frameCount;
		}
	}
}
