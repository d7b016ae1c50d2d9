// Stand-in for Unity's 2D colliders and PhysicsMaterial2D (the engine is not here): their shapes in world space answer the queries; nothing collides by itself.
namespace UnityEngine
{
	public sealed class PhysicsMaterial2D : Object
	{
		public float bounciness { get; set; }
	}

	public class Collider2D : Behaviour
	{
		[SerializeField] private bool m_IsTrigger;
		[SerializeField] private PhysicsMaterial2D m_Material;
		[SerializeField] private Vector2 m_Offset;

		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public PhysicsMaterial2D sharedMaterial { get { return m_Material; } set { m_Material = value; } }
		public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		// The world-space box around the shape (z from the transform).
		public Bounds bounds {
			get {
				Vector2 min, max;
				GetWorldBox(out min, out max);
				return new Bounds(new Vector3((min.x + max.x) / 2f, (min.y + max.y) / 2f, transform.position.z), new Vector3(max.x - min.x, max.y - min.y, 0f));
			}
		}

		/// <summary>
		/// Overlap is tested from the shapes at the moment of the call; Unity answers from the
		/// contacts of the last physics step, so a collider moved since then gives a different
		/// result.
		/// </summary>
		public bool IsTouching(Collider2D collider) { return Physics2D.Touching(this, collider); }

		// Touching any other collider (not of the same body) on the given layers.
		public bool IsTouchingLayers(int layerMask = Physics2D.AllLayers)
		{
			Rigidbody2D body = attachedRigidbody;
			foreach (Collider2D other in Physics2D.CollidersIn(layerMask))
				if (other != this && (body == null || other.attachedRigidbody != body) && IsTouching(other)) return true;
			return false;
		}

		protected Vector2 WorldPoint(Vector2 local) { return transform.TransformPoint(new Vector3(local.x + offset.x, local.y + offset.y, 0f)); }

		// The shape in world space; the base collider has none.
		internal virtual void GetWorldBox(out Vector2 min, out Vector2 max) { min = max = (Vector2)transform.position; }
		// Distance from the point to the shape, 0 inside it.
		internal virtual float DistanceTo(Vector2 point) { return float.PositiveInfinity; }
		// Where a ray (normalized direction) enters the shape within maxDistance; 0 when it starts inside.
		internal virtual bool Cast(Vector2 origin, Vector2 direction, float maxDistance, out float distance, out Vector2 normal)
		{
			distance = 0f; normal = Vector2.zero;
			return false;
		}
	}

	// Rotated boxes answer as the box around them.
	public sealed class BoxCollider2D : Collider2D
	{
		[SerializeField] private Vector2 m_Size = Vector2.one;
		public Vector2 size { get { return m_Size; } set { m_Size = value; } }

		internal override void GetWorldBox(out Vector2 min, out Vector2 max)
		{
			Vector2 half = size / 2f;
			Vector2 a = WorldPoint(new Vector2(-half.x, -half.y)), b = WorldPoint(new Vector2(half.x, -half.y));
			Vector2 c = WorldPoint(new Vector2(half.x, half.y)), d = WorldPoint(new Vector2(-half.x, half.y));
			min = new Vector2(Mathf.Min(Mathf.Min(a.x, b.x), Mathf.Min(c.x, d.x)), Mathf.Min(Mathf.Min(a.y, b.y), Mathf.Min(c.y, d.y)));
			max = new Vector2(Mathf.Max(Mathf.Max(a.x, b.x), Mathf.Max(c.x, d.x)), Mathf.Max(Mathf.Max(a.y, b.y), Mathf.Max(c.y, d.y)));
		}

		internal override float DistanceTo(Vector2 point)
		{
			Vector2 min, max;
			GetWorldBox(out min, out max);
			float dx = Mathf.Max(Mathf.Max(min.x - point.x, point.x - max.x), 0f);
			float dy = Mathf.Max(Mathf.Max(min.y - point.y, point.y - max.y), 0f);
			return Mathf.Sqrt(dx * dx + dy * dy);
		}

		internal override bool Cast(Vector2 origin, Vector2 direction, float maxDistance, out float distance, out Vector2 normal)
		{
			Vector2 min, max;
			GetWorldBox(out min, out max);
			distance = 0f;
			normal = -direction;
			if (DistanceTo(origin) == 0f) return true;
			float enter = 0f, exit = maxDistance;
			if (!Slab(origin.x, direction.x, min.x, max.x, new Vector2(1f, 0f), ref enter, ref exit, ref normal)) return false;
			if (!Slab(origin.y, direction.y, min.y, max.y, new Vector2(0f, 1f), ref enter, ref exit, ref normal)) return false;
			distance = enter;
			return true;
		}

		static bool Slab(float origin, float direction, float min, float max, Vector2 axis, ref float enter, ref float exit, ref Vector2 normal)
		{
			if (Mathf.Abs(direction) < 1e-9f) return origin >= min && origin <= max;
			float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
			if (Mathf.Min(t1, t2) > enter) {
				enter = Mathf.Min(t1, t2);
				normal = direction > 0f ? -axis : axis;
			}
			exit = Mathf.Min(exit, Mathf.Max(t1, t2));
			return enter <= exit;
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		[SerializeField] private float m_Radius = 0.5f;
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		internal Vector2 WorldCenter { get { return WorldPoint(Vector2.zero); } }
		internal float WorldRadius { get { Vector3 scale = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y)); } }

		internal override void GetWorldBox(out Vector2 min, out Vector2 max)
		{
			Vector2 center = WorldCenter, extent = Vector2.one * WorldRadius;
			min = center - extent;
			max = center + extent;
		}

		internal override float DistanceTo(Vector2 point) { return Mathf.Max((point - WorldCenter).magnitude - WorldRadius, 0f); }

		internal override bool Cast(Vector2 origin, Vector2 direction, float maxDistance, out float distance, out Vector2 normal)
		{
			distance = 0f;
			normal = -direction;
			Vector2 fromCenter = origin - WorldCenter;
			float along = Vector2.Dot(fromCenter, direction);
			float outside = fromCenter.sqrMagnitude - WorldRadius * WorldRadius;
			if (outside <= 0f) return true;
			float discriminant = along * along - outside;
			if (along > 0f || discriminant < 0f) return false;
			distance = -along - Mathf.Sqrt(discriminant);
			if (distance > maxDistance) return false;
			normal = (origin + direction * distance - WorldCenter).normalized;
			return true;
		}
	}

	// A chain of segments; it has no inside.
	public sealed class EdgeCollider2D : Collider2D
	{
		[SerializeField] private Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
		public Vector2[] points { get { return (Vector2[])m_Points.Clone(); } set { m_Points = (Vector2[])value.Clone(); } }

		Vector2[] WorldPoints()
		{
			var world = new Vector2[m_Points.Length];
			for (int i = 0; i < world.Length; i++) world[i] = WorldPoint(m_Points[i]);
			return world;
		}

		internal override void GetWorldBox(out Vector2 min, out Vector2 max)
		{
			Vector2[] world = WorldPoints();
			min = max = world[0];
			foreach (Vector2 p in world) {
				min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
				max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
			}
		}

		internal override float DistanceTo(Vector2 point)
		{
			Vector2[] world = WorldPoints();
			float nearest = float.PositiveInfinity;
			for (int i = 0; i + 1 < world.Length; i++) {
				Vector2 segment = world[i + 1] - world[i];
				float t = segment.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(point - world[i], segment) / segment.sqrMagnitude) : 0f;
				nearest = Mathf.Min(nearest, (point - (world[i] + segment * t)).magnitude);
			}
			return nearest;
		}

		internal override bool Cast(Vector2 origin, Vector2 direction, float maxDistance, out float distance, out Vector2 normal)
		{
			Vector2[] world = WorldPoints();
			distance = float.PositiveInfinity;
			normal = Vector2.zero;
			for (int i = 0; i + 1 < world.Length; i++) {
				Vector2 segment = world[i + 1] - world[i];
				float denominator = Cross(direction, segment);
				if (Mathf.Abs(denominator) < 1e-9f) continue;
				Vector2 toStart = world[i] - origin;
				float t = Cross(toStart, segment) / denominator, u = Cross(toStart, direction) / denominator;
				if (t < 0f || t > maxDistance || u < 0f || u > 1f || t >= distance) continue;
				distance = t;
				normal = new Vector2(-segment.y, segment.x).normalized;
				if (Vector2.Dot(normal, direction) > 0f) normal = -normal;
			}
			return distance != float.PositiveInfinity;
		}

		// Whether one of the segments meets the other collider's shape.
		internal bool SegmentsTouch(Collider2D other)
		{
			Vector2[] world = WorldPoints();
			float distance;
			Vector2 normal;
			for (int i = 0; i + 1 < world.Length; i++) {
				Vector2 segment = world[i + 1] - world[i];
				if (other.DistanceTo(world[i]) == 0f || other.DistanceTo(world[i + 1]) == 0f) return true;
				if (segment.sqrMagnitude > 0f && other.Cast(world[i], segment.normalized, segment.magnitude, out distance, out normal)) return true;
			}
			return false;
		}

		static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
	}
}
