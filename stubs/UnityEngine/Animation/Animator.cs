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
		// Seconds into the current turn of a looping clip
		private float turnTime;
		// Set by the host: for a state, the events its clip sends in their order, and the length of a turn of a looping clip (0: it plays once)
		internal Dictionary<string, (float turn, string[] events)> clips = new Dictionary<string, (float, string[])>();

		// Nothing reads the parameters, so they are not kept.
		public void SetBool(string name, bool value) { }

		// The last trigger set names the current state; its clip plays in this frame's animation step.
		public void SetTrigger(string name)
		{
			currentState = name;
			turnTime = 0f;
			if (clips.ContainsKey(name) && !playing.Contains(this)) playing.Add(this);
		}

		public void ResetTrigger(string name) { }
		public void StopPlayback() { }
		public bool IsInTransition(int layerIndex) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { stateName = currentState }; }

		// After Update, as Unity animates: each entered state's clip sends its events (SendMessage) at once, a looping one at the end of each turn
		internal static void PlayClips()
		{
			foreach (Animator animator in playing.ToArray())
			{
				string state = animator.currentState;
				(float turn, string[] events) clip;
				if (animator.destroyed || !animator.clips.TryGetValue(state, out clip)) playing.Remove(animator);
				else if (animator.isActiveAndEnabled && (animator.turnTime += Time.deltaTime) >= clip.turn)
				{
					animator.turnTime -= clip.turn;
					foreach (string name in clip.events) animator.SendMessage(name);
					if (clip.turn == 0f && animator.currentState == state) playing.Remove(animator);
				}
			}
		}
	}
}
