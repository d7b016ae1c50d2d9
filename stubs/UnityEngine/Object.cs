// Stand-in for Unity's UnityEngine.Object (the engine is not here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastInstanceId;

		[NonSerialized] internal int instanceId = ++lastInstanceId;
		[NonSerialized] internal bool destroyed;
		string objectName;

		/// <summary>
		/// The base getter and setter here ignore destroyed, so a destroyed object still gives and
		/// takes its name, unlike Unity, which throws MissingReferenceException.
		/// </summary>
		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string value) { objectName = value; }

		public int GetInstanceID() { return instanceId; }

		// Unity's comparisons: a destroyed object equals null
		static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static implicit operator bool(Object exists) { return IsAlive(exists); }
		public static bool operator ==(Object x, Object y)
		{
			if (ReferenceEquals(x, y)) return true;
			if (ReferenceEquals(x, null)) return !IsAlive(y);
			if (ReferenceEquals(y, null)) return !IsAlive(x);
			return false;
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public override bool Equals(object other) { return other == null ? !IsAlive(this) : ReferenceEquals(this, other); }
		public override int GetHashCode() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Serialization.Instantiate(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Serialization.Instantiate(original); }

		// At the end of the frame
		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		// Keeps the object's root across scene loads
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject gameObject = target as GameObject ?? (target is Component component ? component.gameObject : null);
			if (gameObject != null) gameObject.transform.root.gameObject.keepOnLoad = true;
		}

		// Active objects only, enabled or not
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object found in Engine.FindObjects(type)) return found;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (Object o in Engine.FindObjects(typeof(T))) found.Add((T)o);
			return found.ToArray();
		}
	}
}
