// Stand-in for Unity's UnityEngine.ParticleSystem, pre-5.3 API (the engine is not here): records play and stop; no particle is simulated or drawn.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		[SerializeField] private float m_StartSize = 1f;
		[SerializeField] private float m_StartLifetime = 5f;
		[SerializeField] private Color m_StartColor = Color.white;
		private bool playing;

		public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
		public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
		public bool isPlaying { get { return playing; } }

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem system in Affected(withChildren)) system.playing = true;
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem system in Affected(withChildren)) system.playing = false;
		}

		/// <summary>
		/// Emits nothing in this stub, unlike Unity, which adds count particles to the system.
		/// </summary>
		public void Emit(int count) { }
		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color) { }

		ParticleSystem[] Affected(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }
	}
}
