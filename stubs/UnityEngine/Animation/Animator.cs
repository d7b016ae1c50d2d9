// Stand-in for Unity's UnityEngine.Animator (the engine is not here): stores parameters and triggers; no clips play and no animation events are sent.
using System.Collections.Generic;

namespace UnityEngine
{
	// The current state is taken as finished at once.
	public struct AnimatorStateInfo
	{
		internal string stateName;
		public float normalizedTime { get { return stateName != null ? 1f : 0f; } }
		public bool IsName(string name) { return stateName == name; }
	}

	public class Animator : Behaviour
	{
		private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		private readonly HashSet<string> triggers = new HashSet<string>();
		private string currentState;

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool value; return bools.TryGetValue(name, out value) && value; }

		// The last trigger set names the current state.
		public void SetTrigger(string name)
		{
			triggers.Add(name);
			currentState = name;
		}

		public void ResetTrigger(string name) { triggers.Remove(name); }
		public void StopPlayback() { }
		public bool IsInTransition(int layerIndex) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { stateName = currentState }; }
	}
}
