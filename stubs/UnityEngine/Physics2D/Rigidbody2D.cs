// Stand-in for Unity's UnityEngine.Rigidbody2D (the engine is not here): holds its values, forces change the velocity once, nothing moves by itself.
namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public sealed class Rigidbody2D : Component
	{
		[SerializeField] private float m_Mass = 1f;
		[SerializeField] private float m_GravityScale = 1f;
		[SerializeField] private bool m_IsKinematic;
		private Vector2 m_Velocity;
		private float m_AngularVelocity;
		private bool sleeping;

		public float mass { get { return m_Mass; } set { m_Mass = value; } }
		public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; sleeping = false; } }
		// Degrees per second.
		public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; sleeping = false; } }

		public Vector2 position {
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		// Force: F / m over one fixed step; Impulse: F / m at once. Kinematic bodies take no forces.
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic) return;
			velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
		}

		// The body's shape is not known: the mass stands for its inertia.
		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic) return;
			angularVelocity += torque / mass * Mathf.Rad2Deg * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
		}

		public void Sleep() { sleeping = true; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }

		// Whether any collider of this body touches the other collider (shapes overlap).
		public bool IsTouching(Collider2D collider)
		{
			foreach (Collider2D own in Physics2D.CollidersOf(this))
				if (own.IsTouching(collider)) return true;
			return false;
		}

		public bool IsTouchingLayers(int layerMask = Physics2D.AllLayers)
		{
			foreach (Collider2D own in Physics2D.CollidersOf(this))
				if (own.IsTouchingLayers(layerMask)) return true;
			return false;
		}
	}
}
