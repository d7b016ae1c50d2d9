// The host's part: what Unity's player loop, build settings and editor do. Not a Unity API.
using System;

namespace UnityEngine
{
	// Objects built while a scene's builder runs wake (Awake, OnEnable) together when it returns, as a loaded scene does.
	// Prefabs are best built under an inactive GameObject: like Unity's prefab assets they never wake, while their
	// copies made by Instantiate do. Registered resources survive scene loads.
	public static partial class EngineHost
	{
		// Every object gone (with OnDisable and OnDestroy), time at zero, queued loads and registrations cleared
		public static void Reset() { Engine.Reset(); }

		public static void SetPaths(string dataPath, string persistentDataPath)
		{
			Application.dataPath = dataPath;
			Application.persistentDataPath = persistentDataPath;
		}

		// Application.LoadLevel(sceneName) runs build; scenes are numbered in the order registered
		public static void RegisterScene(string sceneName, Action build)
		{
			if (!Engine.sceneNames.Contains(sceneName)) Engine.sceneNames.Add(sceneName);
			Engine.sceneBuilders[sceneName] = build;
		}

		// What Resources.Load(path) returns
		public static void RegisterResource(string path, Object asset)
		{
			Engine.resources[path] = asset;
			Object.DontDestroyOnLoad(asset);
		}

		// One frame: Start, FixedUpdate, Update, coroutines, animation events, LateUpdate, deferred destroys, end of frame, queued scene loads
		public static void Step(float deltaTime = 1f / 60f) { Engine.Step(deltaTime); }

		// The animation events (method names, in their order) that the clip of the animator's state sends as the state is
		// entered, the state being taken as finished at once; a looping clip (turn: the seconds of a turn) sends them at the end of each turn while its state lasts
		public static void SetClipEvents(Animator animator, string state, float turn, params string[] events)
		{
			animator.clips[state] = (turn, events);
		}

		// Sends OnApplicationQuit, as Unity does when the player quits
		public static void Quit() { Engine.Quit(); }
	}
}
