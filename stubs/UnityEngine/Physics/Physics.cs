// Part of the stand-in for the Unity engine: Physics, the global settings and queries.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Queries test the world boxes of the enabled colliders on active objects. A ray that starts inside
	/// a box does not hit it. Triggers are hit while raycastsHitTriggers is true (Unity 4's default).
	/// </summary>
	public class Physics {
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		internal static readonly Vector3 defaultGravity = new Vector3(0f, -9.81f, 0f);
		public static Vector3 gravity { get; set; } = defaultGravity;
		public static bool raycastsHitTriggers { get; set; } = true;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit hit in PhysicsWorld.RayHits(origin, direction, distance, layerMask)) {
				if (!found || hit.distance < hitInfo.distance) hitInfo = hit;
				found = true;
			}
			return found;
		}

		/// <summary>The colliders whose world box reaches into the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) {
			List<Collider> found = new List<Collider>();
			foreach (Collider c in PhysicsWorld.LiveColliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 min, max;
				c.WorldBox(out min, out max);
				Vector3 nearest = Vector3.Max(min, Vector3.Min(max, position));
				if ((nearest - position).sqrMagnitude <= radius * radius) found.Add(c);
			}
			return found.ToArray();
		}
	}
}
