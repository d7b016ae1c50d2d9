// Stand-in for Unity's AudioSource and AudioClip (the engine is not here): no sound is made; a source records what it was asked to play and for how long.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			// Accepts any sizes, unlike Unity, which throws when lengthSamples, channels or
			// frequency is zero or less.
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_Clip;
		[SerializeField] private bool m_Loop;
		[SerializeField] private float m_Pitch = 1f;
		private bool playing;
		private float playStartTime;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }

		// Seconds of game time since Play, wrapped when looping; back to zero once a clip that does not loop has ended.
		public float time {
			get {
				if (!playing || clip == null) return 0f;
				float elapsed = Time.time - playStartTime;
				if (clip.length <= 0f) return 0f;
				return loop ? elapsed % clip.length : elapsed < clip.length ? elapsed : 0f;
			}
		}

		// From Play until Stop, or until the clip has run to its end when not looping.
		public bool isPlaying { get { return playing && clip != null && (loop || Time.time - playStartTime < clip.length); } }

		public void Play()
		{
			playing = clip != null;
			playStartTime = Time.time;
		}

		public void Stop() { playing = false; }

		// Plays over the current clip without changing it or isPlaying.
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}
}
