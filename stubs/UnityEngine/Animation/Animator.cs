// Stand-in for Unity's UnityEngine.Animator (the engine is not here): the last trigger names the current state; its clip plays no motion, only the animation events the host declares for it.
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
		// The animators whose current state has a clip still to play
		static readonly List<Animator> playing = new List<Animator>();

		private string currentState;
		// Set by the host: for a state, the events its clip sends in their order, and whether the clip loops
		internal Dictionary<string, (bool looping, string[] events)> clips = new Dictionary<string, (bool, string[])>();

		// Nothing reads the parameters, so they are not kept.
		public void SetBool(string name, bool value) { }

		// The last trigger set names the current state; its clip plays in this frame's animation step.
		public void SetTrigger(string name)
		{
			currentState = name;
			if (clips.ContainsKey(name) && !playing.Contains(this)) playing.Add(this);
		}

		public void ResetTrigger(string name) { }
		public void StopPlayback() { }
		public bool IsInTransition(int layerIndex) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { stateName = currentState }; }

		// After Update, as Unity animates: each entered state's clip sends its events (SendMessage) at once, a looping one every frame
		internal static void PlayClips()
		{
			foreach (Animator animator in playing.ToArray())
			{
				string state = animator.currentState;
				(bool looping, string[] events) clip;
				if (animator.destroyed || !animator.clips.TryGetValue(state, out clip)) playing.Remove(animator);
				else if (animator.isActiveAndEnabled)
				{
					foreach (string name in clip.events) animator.SendMessage(name);
					if (!clip.looping && animator.currentState == state) playing.Remove(animator);
				}
			}
		}
	}
}
