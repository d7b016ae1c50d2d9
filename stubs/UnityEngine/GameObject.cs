// Stand-in for Unity's UnityEngine.GameObject (the engine is not here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool keepOnLoad;
		bool activeValue = true;
		string tagValue = "Untagged";
		int layerValue;

		public GameObject(string name)
		{
			this.name = name;
			Transform newTransform = new Transform();
			newTransform.gameObject = this;
			components.Add(newTransform);
			Engine.Register(this);
		}
		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components) AddComponent(type);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeValue; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!activeValue || destroyed) return false;
				Transform parent = transform.parentTransform;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}
		public void SetActive(bool value)
		{
			if (activeValue == value) return;
			activeValue = value;
			Engine.RefreshTree(this);
		}

		/// <summary>
		/// Any string is taken as a tag here; Unity throws for a tag that is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get { return tagValue; } set { tagValue = value; } }
		public bool CompareTag(string tag) { return tagValue == tag; }
		/// <summary>
		/// Any number is kept as the layer here; Unity accepts only 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		public int layer { get { return layerValue; } set { layerValue = value; } }

		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
				if (!component.destroyed && type.IsInstanceOfType(component)) return component;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component component in components)
				if (!component.destroyed && component is T match) found.Add(match);
			return found.ToArray();
		}

		// Depth first from this object, on active objects only (unless includeInactive)
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			if (includeInactive || activeInHierarchy)
			{
				T own = GetComponent<T>();
				if (own != null) return own;
			}
			foreach (Transform child in transform.children)
			{
				T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
				if (found != null) return found;
			}
			return default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}
		void CollectInChildren<T>(List<T> found, bool includeInactive)
		{
			if (includeInactive || activeInHierarchy) found.AddRange(GetComponents<T>());
			foreach (Transform child in transform.children) child.gameObject.CollectInChildren(found, includeInactive);
		}

		// From this object up, on active objects only
		public T GetComponentInParent<T>()
		{
			for (Transform current = transform; current != null; current = current.parentTransform)
			{
				if (!current.gameObject.activeInHierarchy) continue;
				T found = current.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		// Calls the method on every MonoBehaviour of this active object, private and disabled ones too
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			int receivers = 0;
			if (activeInHierarchy)
			{
				foreach (Component component in components.ToArray())
					if (component is MonoBehaviour behaviour && !behaviour.destroyed && Engine.SendTo(behaviour, methodName, value)) receivers++;
			}
			if (receivers == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		// Active objects only; a name with '/' is a path from a root object
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject gameObject in Engine.ActiveGameObjects())
				{
					if (gameObject.transform.parentTransform != null || gameObject.name != rootName) continue;
					Transform found = slash < 0 ? gameObject.transform : gameObject.transform.Find(path.Substring(slash + 1));
					if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
				}
				return null;
			}
			foreach (GameObject gameObject in Engine.ActiveGameObjects())
				if (gameObject.name == name) return gameObject;
			return null;
		}

		/// <summary>
		/// A tag that is not defined just finds nothing here; Unity throws a UnityException for it.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject gameObject in Engine.ActiveGameObjects())
				if (gameObject.tagValue == tag) return gameObject;
			return null;
		}
	}
}
