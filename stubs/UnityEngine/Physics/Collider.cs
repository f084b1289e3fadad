// Part of the stand-in for the Unity engine: Collider, BoxCollider and SphereCollider as world-space boxes.
using System;

namespace UnityEngine {
	/// <summary>
	/// A collider takes part in the physics step while it is enabled and its object is active. Every
	/// shape is handled as the axis-aligned world box around it.
	/// </summary>
	public class Collider : Component {
		static int lastId;
		int id;

		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		/// <summary>The first Rigidbody on this object or up its parents.</summary>
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		/// <summary>The world-space box around the collider.</summary>
		public Bounds bounds {
			get {
				Vector3 min, max;
				WorldBox(out min, out max);
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		/// <summary>The point of the bounds nearest to position (position itself when inside).</summary>
		public Vector3 ClosestPointOnBounds(Vector3 position) {
			Vector3 min, max;
			WorldBox(out min, out max);
			return Vector3.Max(min, Vector3.Min(max, position));
		}

		internal int Id { get { if (id == 0) id = ++lastId; return id; } }

		internal virtual void WorldBox(out Vector3 min, out Vector3 max) {
			min = max = transform.position;
		}

		internal override void AfterClone(Component original) { id = 0; }
	}

	public class BoxCollider : Collider {
		/// <summary>Local to the collider's transform.</summary>
		public Vector3 center { get; set; }
		/// <summary>Local to the collider's transform.</summary>
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>The box through the transform's rotation and scale, then boxed again along the world axes.</summary>
		internal override void WorldBox(out Vector3 min, out Vector3 max) {
			Transform t = transform;
			Vector3 h = size * 0.5f;
			Vector3 c = t.TransformPoint(center);
			Vector3 ax = t.TransformPoint(center + new Vector3(h.x, 0f, 0f)) - c;
			Vector3 ay = t.TransformPoint(center + new Vector3(0f, h.y, 0f)) - c;
			Vector3 az = t.TransformPoint(center + new Vector3(0f, 0f, h.z)) - c;
			Vector3 e = new Vector3(
				Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
				Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
				Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
			min = c - e;
			max = c + e;
		}
	}

	public class SphereCollider : Collider {
		/// <summary>Local to the collider's transform.</summary>
		public Vector3 center { get; set; }
		/// <summary>Scaled by the largest axis of the transform's world scale.</summary>
		public float radius { get; set; } = 0.5f;

		internal override void WorldBox(out Vector3 min, out Vector3 max) {
			Transform t = transform;
			Vector3 s = t.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			Vector3 c = t.TransformPoint(center);
			Vector3 e = new Vector3(r, r, r);
			min = c - e;
			max = c + e;
		}
	}
}
