using System.Globalization;
using UnityEngine;
using UnityEngine.iOS;

// What the device tells about itself: region, language, platform and push token.
public static class DeviceUtils {

	public static string CountryCode() {
		CultureInfo culture = CultureInfo.CurrentCulture;
		if (string.IsNullOrEmpty(culture.Name)) {
			return "US";
		}
		// a neutral culture ("en") names no region: take its specific one ("en-US")
		return new RegionInfo(CultureInfo.CreateSpecificCulture(culture.Name).Name).TwoLetterISORegionName;
	}

	public static string LanguageCode() {
		CultureInfo culture = CultureInfo.CurrentCulture;
		if (string.IsNullOrEmpty(culture.Name)) {
			return "en";
		}
		return culture.TwoLetterISOLanguageName;
	}

	public static string Platform() {
		switch (Application.platform) {
		case RuntimePlatform.IPhonePlayer:
			return "ios";
		case RuntimePlatform.Android:
			return "android";
		default:
			return Application.platform.ToString().ToLowerInvariant();
		}
	}

	public static void AskForPushPermissions() {
		NotificationServices.RegisterForNotifications(NotificationType.Alert | NotificationType.Badge | NotificationType.Sound);
	}

	// The push service hands the token over once the player allowed notifications: "" until then
	public static string GetPushToken() {
		byte[] token = NotificationServices.deviceToken;
		return token == null ? string.Empty : System.BitConverter.ToString(token).Replace("-", "");
	}
}
