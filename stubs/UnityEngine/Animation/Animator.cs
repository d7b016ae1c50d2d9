// Stand-in for Unity's UnityEngine.Animator (the engine is not here): the last trigger names the current state; no clips play and no animation events are sent.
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
		private string currentState;

		// Nothing reads the parameters, so they are not kept.
		public void SetBool(string name, bool value) { }

		// The last trigger set names the current state.
		public void SetTrigger(string name) { currentState = name; }

		public void ResetTrigger(string name) { }
		public void StopPlayback() { }
		public bool IsInTransition(int layerIndex) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { stateName = currentState }; }
	}
}
