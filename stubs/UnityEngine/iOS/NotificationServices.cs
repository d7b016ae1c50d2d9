// Stand-in for Unity's iOS push notifications (UnityEngine.iOS.NotificationServices): the device's push service is not here.
// Registering gives this device its token (random bytes, made once) from the next frame on; null before, as until the device answers.
namespace UnityEngine.iOS
{
	[System.Flags]
	public enum NotificationType { Badge = 1, Sound = 2, Alert = 4 }

	public static class NotificationServices
	{
		static readonly byte[] token = System.Security.Cryptography.RandomNumberGenerator.GetBytes(32);
		static int registeredFrame = -1;

		public static void RegisterForNotifications(NotificationType notificationTypes)
		{
			if (registeredFrame < 0) registeredFrame = Time.frameCount;
		}

		public static byte[] deviceToken { get { return registeredFrame >= 0 && Time.frameCount > registeredFrame ? token : null; } }

		// The game started again: not registered until it asks again
		internal static void Reset() { registeredFrame = -1; }
	}
}
