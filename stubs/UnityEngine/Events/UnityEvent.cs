// Stand-in for Unity's UnityEngine.Events (UnityAction delegates and UnityEvent) (the engine is not here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	// Listeners are kept in a serialized list, so Object.Instantiate copies them with the component
	// (as the inspector-wired listeners of a prefab are copied in Unity).
	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField]
		private List<Delegate> m_Listeners = new List<Delegate>();

		protected void AddDelegate(Delegate call)
		{
			if (call != null) m_Listeners.Add(call);
		}

		protected void RemoveDelegate(Delegate call)
		{
			m_Listeners.RemoveAll(listener => listener.Equals(call));
		}

		// A copy, so a listener may add or remove listeners while the event runs.
		protected Delegate[] Listeners()
		{
			return m_Listeners.ToArray();
		}

		public void RemoveAllListeners()
		{
			m_Listeners.Clear();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddDelegate(call); }
		public void RemoveListener(UnityAction call) { RemoveDelegate(call); }
		public void Invoke()
		{
			foreach (var listener in Listeners()) ((UnityAction)listener)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
		public void Invoke(T0 arg0)
		{
			foreach (var listener in Listeners()) ((UnityAction<T0>)listener)(arg0);
		}
	}
}
