// Stand-in for Unity's Application, Time, Debug, Resources, Screen, QualitySettings, Gizmos and UnityException (the engine is not here).
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German,
		Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian,
		Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		// set by the host (EngineHost.SetPaths)
		public static string dataPath { get; internal set; } = Path.GetFullPath("Assets");
		public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "persistentDataPath");

		public static RuntimePlatform platform
		{
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		// the language of the current culture (English for the invariant one)
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo culture = CultureInfo.CurrentUICulture;
				if (culture.Name == "") return SystemLanguage.English;
				if (culture.Name == "zh-CN" || culture.Name == "zh-Hans" || culture.Name == "zh-SG") return SystemLanguage.ChineseSimplified;
				if (culture.Name == "zh-TW" || culture.Name == "zh-Hant" || culture.Name == "zh-HK") return SystemLanguage.ChineseTraditional;
				string languageName = CultureInfo.GetCultureInfo(culture.TwoLetterISOLanguageName).EnglishName;
				SystemLanguage language;
				return Enum.TryParse(languageName, out language) ? language : SystemLanguage.Unknown;
			}
		}

		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// A fixed value: this stub always reports a local network connection, even when offline,
		/// whereas Unity reports the device's actual reachability, NotReachable included.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static string loadedLevelName { get; internal set; } = "";

		// The scene (registered through EngineHost.RegisterScene) loads at the end of this frame
		public static void LoadLevel(string name) { Engine.QueueLoad(name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.QueueLoad(levelName); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	// Writes to the console
	public static class Debug
	{
		/// <summary>
		/// Always true here, whereas Unity gives true only in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Console.WriteLine(Text(message)); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
		public static void LogError(object message) { Console.WriteLine("Error: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }

		// nothing is drawn
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}

	// The assets the host registered (EngineHost.RegisterResource); null for any other path
	public static class Resources
	{
		public static Object Load(string path)
		{
			Object asset;
			return Engine.resources.TryGetValue(path, out asset) ? asset : null;
		}
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Load(path);
			return asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here, whereas Unity reports the current window or screen size in
		/// pixels.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}

	// nothing is drawn
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public class UnityException : Exception
	{
		public UnityException() : base("A Unity Runtime error occurred!") { }
	}
}
