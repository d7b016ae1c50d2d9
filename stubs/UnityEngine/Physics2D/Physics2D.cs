// Stand-in for Unity's UnityEngine.Physics2D queries (the engine is not here): answered from the colliders' shapes, nothing is simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics2D
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

		// The layer collision matrix: for each layer, the bits of the layers its colliders never touch
		static readonly int[] ignoredLayers = new int[32];

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			ignoredLayers[layer1] = ignore ? ignoredLayers[layer1] | 1 << layer2 : ignoredLayers[layer1] & ~(1 << layer2);
			ignoredLayers[layer2] = ignore ? ignoredLayers[layer2] | 1 << layer1 : ignoredLayers[layer2] & ~(1 << layer1);
		}

		// A zero direction asks which collider holds the origin.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit2D> hits = CastAll(origin, direction, distance, layerMask);
			return hits.Count > 0 ? hits[0] : new RaycastHit2D();
		}

		public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit2D> hits = CastAll(start, end - start, (end - start).magnitude, layerMask);
			int count = Mathf.Min(hits.Count, results.Length);
			for (int i = 0; i < count; i++) results[i] = hits[i];
			return count;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			var found = new List<Collider2D>();
			foreach (Collider2D collider in CollidersIn(layerMask))
				if (collider.DistanceTo(point) <= radius) found.Add(collider);
			return found.ToArray();
		}

		// Enabled colliders on active objects whose layer is in the mask.
		internal static List<Collider2D> CollidersIn(int layerMask)
		{
			var colliders = new List<Collider2D>();
			foreach (Collider2D collider in Engine.Components<Collider2D>())
				if (collider.isActiveAndEnabled && ((1 << collider.gameObject.layer) & layerMask) != 0) colliders.Add(collider);
			return colliders;
		}

		internal static List<Collider2D> CollidersOf(Rigidbody2D body)
		{
			var colliders = new List<Collider2D>();
			foreach (Collider2D collider in CollidersIn(AllLayers))
				if (collider.attachedRigidbody == body) colliders.Add(collider);
			return colliders;
		}

		/// <summary>
		/// Overlap alone decides here; in Unity two colliders with no Rigidbody2D never make
		/// contact, so they never count as touching.
		/// </summary>
		internal static bool Touching(Collider2D a, Collider2D b)
		{
			if (a == null || b == null || a == b || !a.isActiveAndEnabled || !b.isActiveAndEnabled) return false;
			if ((ignoredLayers[a.gameObject.layer] & (1 << b.gameObject.layer)) != 0) return false;
			if (a is EdgeCollider2D) return ((EdgeCollider2D)a).SegmentsTouch(b);
			if (b is EdgeCollider2D) return ((EdgeCollider2D)b).SegmentsTouch(a);
			if (a is CircleCollider2D) return b.DistanceTo(((CircleCollider2D)a).WorldCenter) <= ((CircleCollider2D)a).WorldRadius;
			if (b is CircleCollider2D) return a.DistanceTo(((CircleCollider2D)b).WorldCenter) <= ((CircleCollider2D)b).WorldRadius;
			Vector2 minA, maxA, minB, maxB;
			a.GetWorldBox(out minA, out maxA);
			b.GetWorldBox(out minB, out maxB);
			return minA.x <= maxB.x && minB.x <= maxA.x && minA.y <= maxB.y && minB.y <= maxA.y;
		}

		// Every collider the ray meets, nearest first; those holding the origin at distance 0, the one nearest the camera (lowest z: a 2D camera looks along +z) first.
		static List<RaycastHit2D> CastAll(Vector2 origin, Vector2 direction, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit2D>();
			bool pointOnly = direction.sqrMagnitude == 0f;
			Vector2 unit = pointOnly ? Vector2.zero : direction.normalized;
			foreach (Collider2D collider in CollidersIn(layerMask)) {
				float distance;
				Vector2 normal;
				if (pointOnly) {
					if (collider.DistanceTo(origin) > 0f) continue;
					distance = 0f;
					normal = Vector2.zero;
				}
				else if (!collider.Cast(origin, unit, maxDistance, out distance, out normal)) continue;
				hits.Add(new RaycastHit2D {
					collider = collider,
					point = origin + unit * distance,
					normal = normal,
					distance = distance
				});
			}
			return hits.OrderBy(hit => hit.distance).ThenBy(hit => hit.collider.transform.position.z).ToList();
		}
	}
}
