// Stand-in for Unity's player loop (the engine is not here): the objects, their lifecycle messages, destroying, and loading scenes.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static partial class Engine
	{
		static readonly List<GameObject> gameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Object> pendingDestroys = new List<Object>();
		static readonly List<KeyValuePair<string, AsyncOperation>> queuedLoads = new List<KeyValuePair<string, AsyncOperation>>();
		internal static readonly List<string> sceneNames = new List<string>();
		internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<Type, Messages> messagesCache = new Dictionary<Type, Messages>();
		static readonly object[] noArguments = new object[0];

		// While a scene is built its objects do not wake: they wake together when it is done, as a loaded scene does
		static int buildingScene;
		static bool inFrame;
		static float fixedTimeAccumulator;

		internal static void Register(GameObject gameObject) { gameObjects.Add(gameObject); }

		internal static IEnumerable<GameObject> ActiveGameObjects()
		{
			foreach (GameObject gameObject in gameObjects.ToArray())
				if (!gameObject.destroyed && gameObject.activeInHierarchy) yield return gameObject;
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject gameObject in ActiveGameObjects())
			{
				if (type.IsInstanceOfType(gameObject)) yield return gameObject;
				foreach (Component component in gameObject.components.ToArray())
					if (!component.destroyed && type.IsInstanceOfType(component)) yield return component;
			}
		}

		// As FindObjects, without copying the lists: only for a caller that reads and runs no game code while it walks
		internal static IEnumerable<T> Components<T>() where T : Component
		{
			foreach (GameObject gameObject in gameObjects)
				if (!gameObject.destroyed && gameObject.activeInHierarchy)
					foreach (Component component in gameObject.components)
						if (!component.destroyed && component is T found) yield return found;
		}

		internal static Component AddComponent(GameObject gameObject, Type type)
		{
			if (type == typeof(Transform)) return gameObject.transform;
			if (type == typeof(RectTransform))
			{
				if (gameObject.transform is RectTransform existing) return existing;
				gameObject.components[0] = gameObject.transform.ToRectTransform();
				return gameObject.transform;
			}
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent asking for invalid type " + type.Name);
				return null;
			}
			foreach (RequireComponent requirement in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type required in new[] { requirement.m_Type0, requirement.m_Type1, requirement.m_Type2 })
					if (required != null && !required.IsAbstract && gameObject.GetComponent(required) == null) AddComponent(gameObject, required);
			Component component = CreateComponent(gameObject, type);
			Serialization.FillSerializedDefaults(component);
			AttachComponent(component, true);
			return component;
		}

		internal static Component CreateComponent(GameObject gameObject, Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.owner = gameObject;
			return component;
		}

		internal static void AttachComponent(Component component, bool wake)
		{
			component.owner.components.Add(component);
			if (component is MonoBehaviour behaviour)
			{
				behaviour.messages = MessagesOf(behaviour.GetType());
				behaviours.Add(behaviour);
				if (wake) Refresh(behaviour);
			}
		}

		// Lifecycle: Awake once the object is active, then OnEnable/OnDisable as it turns live or not
		internal static void Refresh(MonoBehaviour behaviour)
		{
			if (behaviour.destroyed) return;
			GameObject gameObject = behaviour.gameObject;
			bool active = gameObject.activeInHierarchy;
			if (!behaviour.awoken && active && buildingScene == 0)
			{
				behaviour.awoken = true;
				Call(behaviour, behaviour.messages.awake);
				if (behaviour.destroyed) return;
				active = gameObject.activeInHierarchy;
			}
			bool live = behaviour.awoken && behaviour.enabled && active;
			if (live && !behaviour.live)
			{
				behaviour.live = true;
				Call(behaviour, behaviour.messages.onEnable);
			}
			else if (!live && behaviour.live)
			{
				behaviour.live = false;
				Call(behaviour, behaviour.messages.onDisable);
			}
			if (!active) StopAllCoroutines(behaviour);
		}

		internal static void RefreshTree(GameObject gameObject)
		{
			foreach (Component component in gameObject.components.ToArray())
				if (component is MonoBehaviour behaviour) Refresh(behaviour);
			foreach (Transform child in gameObject.transform.children.ToArray())
				RefreshTree(child.gameObject);
		}

		// Message methods by name, private ones and the bases' too, the most derived first
		static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] methods;
			if (methodCache.TryGetValue((type, name), out methods)) return methods;
			List<MethodInfo> found = new List<MethodInfo>();
			for (Type current = type; current != null && current != typeof(MonoBehaviour); current = current.BaseType)
				foreach (MethodInfo method in current.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (method.Name == name && method.GetParameters().Length <= 1 && !method.IsGenericMethodDefinition) found.Add(method);
			methods = found.ToArray();
			methodCache[(type, name)] = methods;
			return methods;
		}

		static MethodInfo Method(Type type, string name, Type argumentType)
		{
			MethodInfo fallback = null;
			foreach (MethodInfo method in Methods(type, name))
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (argumentType == null ? parameters.Length == 0 : parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(argumentType)) return method;
				if (fallback == null) fallback = method;
			}
			return fallback;
		}

		// The lifecycle methods of a behaviour type, looked up once
		internal sealed class Messages
		{
			internal MethodInfo awake, onEnable, onDisable, onDestroy, start, fixedUpdate, update, lateUpdate;
		}

		internal static Messages MessagesOf(Type type)
		{
			Messages messages;
			if (messagesCache.TryGetValue(type, out messages)) return messages;
			messages = new Messages
			{
				awake = Message(type, "Awake"), onEnable = Message(type, "OnEnable"), onDisable = Message(type, "OnDisable"),
				onDestroy = Message(type, "OnDestroy"), start = Message(type, "Start"), fixedUpdate = Message(type, "FixedUpdate"),
				update = Message(type, "Update"), lateUpdate = Message(type, "LateUpdate")
			};
			messagesCache[type] = messages;
			return messages;
		}

		static MethodInfo Message(Type type, string name)
		{
			foreach (MethodInfo method in Methods(type, name))
				if (method.GetParameters().Length == 0) return method;
			return null;
		}

		// Calls a lifecycle method (no parameters); an exception is logged, as Unity does
		static object Call(MonoBehaviour behaviour, MethodInfo method)
		{
			if (method == null) return null;
			try
			{
				return method.Invoke(behaviour, null);
			}
			catch (TargetInvocationException exception)
			{
				Debug.LogException(exception.InnerException ?? exception, behaviour);
				return null;
			}
		}

		// Calls the method by name (with the argument if it takes one) if the behaviour has it; an exception is logged
		internal static bool SendTo(MonoBehaviour behaviour, string name, object argument = null)
		{
			MethodInfo method = Method(behaviour.GetType(), name, argument?.GetType());
			if (method == null) return false;
			Invoke(behaviour, method, argument);
			return true;
		}

		static void Invoke(MonoBehaviour behaviour, MethodInfo method, object argument)
		{
			ParameterInfo[] parameters = method.GetParameters();
			object[] arguments = noArguments;
			if (parameters.Length == 1)
			{
				Type parameterType = parameters[0].ParameterType;
				arguments = new[] { argument ?? (parameterType.IsValueType ? Activator.CreateInstance(parameterType) : null) };
			}
			try
			{
				method.Invoke(behaviour, arguments);
			}
			catch (TargetInvocationException exception)
			{
				Debug.LogException(exception.InnerException ?? exception, behaviour);
			}
			catch (ArgumentException exception)
			{
				Debug.LogException(exception, behaviour);
			}
		}

		static void StartIfNeeded(MonoBehaviour behaviour)
		{
			if (behaviour.started) return;
			behaviour.started = true;
			object result = Call(behaviour, behaviour.messages.start);
			if (result is System.Collections.IEnumerator routine) StartCoroutine(behaviour, routine);
		}

		// Again while Starts add behaviours (a scene's Start building its level), so that theirs run before any Update too
		static void RunStarts()
		{
			for (int count = -1; count != behaviours.Count; )
			{
				count = behaviours.Count;
				foreach (MonoBehaviour behaviour in behaviours.ToArray())
					if (behaviour.live && !behaviour.destroyed) StartIfNeeded(behaviour);
			}
		}

		// One frame, in Unity's order
		internal static void Step(float deltaTime)
		{
			inFrame = true;
			try
			{
				RunFrame(deltaTime);
			}
			finally
			{
				inFrame = false;
			}
		}

		static void RunFrame(float deltaTime)
		{
			RunQueuedLoads();
			Time.frameCount++;
			// The frame's length is the deltaTime the host passes in, whereas Unity measures the
			// real time since the last frame.
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;

			RunStarts();
			fixedTimeAccumulator += Time.deltaTime;
			// Unlike Unity, no Time.maximumDeltaTime cap limits the fixed steps, so a 1-second
			// frame at fixedDeltaTime 0.02 runs about 50 FixedUpdates. During them Time.time keeps
			// the frame's value, whereas Unity returns Time.fixedTime inside FixedUpdate. A step
			// here runs only FixedUpdate and the WaitForFixedUpdate coroutines, with no physics
			// simulation after them as in Unity.
			while (Time.fixedDeltaTime > 0f && fixedTimeAccumulator >= Time.fixedDeltaTime)
			{
				fixedTimeAccumulator -= Time.fixedDeltaTime;
				float frameDeltaTime = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				phase++;
				foreach (MonoBehaviour behaviour in behaviours.ToArray())
					if (behaviour.live && behaviour.started && !behaviour.destroyed) Call(behaviour, behaviour.messages.fixedUpdate);
				ResumeCoroutines(WaitKind.FixedUpdate);
				Time.deltaTime = frameDeltaTime;
			}

			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (!behaviour.live || behaviour.destroyed) continue;
				StartIfNeeded(behaviour);
				if (behaviour.live && !behaviour.destroyed) Call(behaviour, behaviour.messages.update);
			}
			ResumeCoroutines(WaitKind.Frame);
			Animator.PlayClips();
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
				if (behaviour.live && behaviour.started && !behaviour.destroyed) Call(behaviour, behaviour.messages.lateUpdate);
			// destroyed before the end of the frame (Unity's rendering), so end-of-frame coroutines see them gone
			RunPendingDestroys();
			ResumeCoroutines(WaitKind.EndOfFrame);

			RunPendingDestroys();
			RunQueuedLoads();
			gameObjects.RemoveAll(gameObject => gameObject.destroyed);
			behaviours.RemoveAll(behaviour => behaviour.destroyed);
			coroutines.RemoveAll(coroutine => coroutine.finished);
		}

		internal static void Destroy(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			pendingDestroys.Add(obj);
		}

		// In the order asked, those asked meanwhile (by OnDisable or OnDestroy) too
		static void RunPendingDestroys()
		{
			while (pendingDestroys.Count > 0)
			{
				Object obj = pendingDestroys[0];
				pendingDestroys.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		// OnDisable, then OnDestroy (for what was awake), then the object equals null
		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject gameObject)
			{
				List<GameObject> tree = new List<GameObject>();
				CollectTree(gameObject, tree);
				foreach (GameObject member in tree)
					foreach (Component component in member.components.ToArray())
						if (component is MonoBehaviour behaviour && behaviour.live && !behaviour.destroyed) { behaviour.live = false; Call(behaviour, behaviour.messages.onDisable); }
				foreach (GameObject member in tree)
					foreach (Component component in member.components.ToArray())
						if (component is MonoBehaviour behaviour && behaviour.awoken && !behaviour.destroyed) { behaviour.awoken = false; Call(behaviour, behaviour.messages.onDestroy); }
				Transform parent = gameObject.transform.parentTransform;
				if (parent != null) parent.children.Remove(gameObject.transform);
				foreach (GameObject member in tree)
				{
					foreach (Component component in member.components)
					{
						component.destroyed = true;
						if (component is MonoBehaviour behaviour) StopAllCoroutines(behaviour);
					}
					member.destroyed = true;
				}
				if (!inFrame) gameObjects.RemoveAll(member => member.destroyed);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
			}
			else if (obj is Component component)
			{
				if (component is MonoBehaviour behaviour)
				{
					if (behaviour.live) { behaviour.live = false; Call(behaviour, behaviour.messages.onDisable); }
					if (behaviour.awoken) { behaviour.awoken = false; Call(behaviour, behaviour.messages.onDestroy); }
					StopAllCoroutines(behaviour);
				}
				component.gameObject.components.Remove(component);
				component.destroyed = true;
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void CollectTree(GameObject gameObject, List<GameObject> tree)
		{
			tree.Add(gameObject);
			foreach (Transform child in gameObject.transform.children) CollectTree(child.gameObject, tree);
		}

		// Scenes: Application.LoadLevel queues the load; it runs at the end of this frame (or at the start of the next one)
		internal static AsyncOperation QueueLoad(string sceneName)
		{
			if (!sceneBuilders.ContainsKey(sceneName))
			{
				Debug.LogError("Level '" + sceneName + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation operation = new AsyncOperation();
			queuedLoads.Add(new KeyValuePair<string, AsyncOperation>(sceneName, operation));
			return operation;
		}

		static void RunQueuedLoads()
		{
			while (queuedLoads.Count > 0)
			{
				KeyValuePair<string, AsyncOperation> load = queuedLoads[0];
				queuedLoads.RemoveAt(0);
				LoadScene(load.Key);
				load.Value.isDone = true;
			}
		}

		static void LoadScene(string sceneName)
		{
			foreach (GameObject gameObject in gameObjects.ToArray())
				if (!gameObject.destroyed && gameObject.transform.parentTransform == null && !gameObject.keepOnLoad) DestroyNow(gameObject);
			gameObjects.RemoveAll(gameObject => gameObject.destroyed);
			int sceneIndex = sceneNames.IndexOf(sceneName);
			buildingScene++;
			try
			{
				sceneBuilders[sceneName]();
			}
			finally
			{
				buildingScene--;
			}
			Application.loadedLevelName = sceneName;
			foreach (GameObject gameObject in gameObjects.ToArray())
				if (!gameObject.destroyed && gameObject.transform.parentTransform == null) RefreshTree(gameObject);
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
				if (behaviour.live && !behaviour.destroyed) SendTo(behaviour, "OnLevelWasLoaded", sceneIndex);
		}

		internal static void Quit()
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
				if (behaviour.live && !behaviour.destroyed) SendTo(behaviour, "OnApplicationQuit");
		}

		// Every object gone (OnDisable, OnDestroy, as when the player quits), time at zero, nothing queued or registered
		internal static void Reset()
		{
			foreach (GameObject gameObject in gameObjects.ToArray())
				if (!gameObject.destroyed && gameObject.transform.parentTransform == null) DestroyNow(gameObject);
			foreach (GameObject gameObject in gameObjects)
			{
				foreach (Component component in gameObject.components) component.destroyed = true;
				gameObject.destroyed = true;
			}
			gameObjects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			queuedLoads.Clear();
			sceneNames.Clear();
			sceneBuilders.Clear();
			resources.Clear();
			buildingScene = 0;
			inFrame = false;
			fixedTimeAccumulator = 0f;
			phase = 0;
			Time.Reset();
			Application.loadedLevelName = "";
			// Seed 0 makes Random draw the same sequence after every reset, whereas Unity seeds
			// its generator differently at each start.
			Random.generator = new System.Random(0);
			Physics2D.gravity = new Vector2(0f, -9.81f);
			Input.Reset();
			iOS.NotificationServices.Reset();
		}
	}
}
