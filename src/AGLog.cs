/*
 * Wraps Unity's Debug logging. The instance and static methods pass the message on unchanged,
 * while the Topic overloads prefix it with the topic name in brackets, so Topic.WWW with "timeout"
 * logs "[WWW] timeout".
 */
using UnityEngine;

// The game's log: writes through Debug, a message about a topic prefixed with the topic.
public class AGLog : Singleton<AGLog> {

	public enum Topic {
		Touch,
		WWW,
		Message,
		Facebook
	}

	public void Log(object message) {
		Debug.Log(message);
	}

	public void LogError(string message) {
		Debug.LogError(message);
	}

	public static void sLog(string message) {
		Debug.Log(message);
	}

	public static void sLog(Topic topic, string message) {
		Debug.Log(Prefixed(topic, message));
	}

	public static void sLogWarning(string message) {
		Debug.LogWarning(message);
	}

	public static void sLogError(string message) {
		Debug.LogError(message);
	}

	public static void sLogError(Topic topic, string message) {
		Debug.LogError(Prefixed(topic, message));
	}

	/// <summary>
	/// The enum's ToString gives the member's name.
	/// </summary>
	private static string Prefixed(Topic topic, string message) {
		return "[" + topic + "] " + message;
	}
}
