// Stand-in for Unity's Collision2D, ContactPoint2D and RaycastHit2D (the engine is not here): plain values; a test playing the physics engine's part builds them.
namespace UnityEngine
{
	public class Collision2D
	{
		public Collider2D collider { get; set; }
		public Rigidbody2D rigidbody { get; set; }
		public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];
		public Vector2 relativeVelocity { get; set; }
		// The other object: its body's if it has one, else its collider's.
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
	}

	public struct ContactPoint2D
	{
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
	}
}
