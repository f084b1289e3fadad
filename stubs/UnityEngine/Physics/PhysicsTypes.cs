// Part of the stand-in for the Unity engine: the small value types and enums of the physics.
using System;

namespace UnityEngine {
	public enum ForceMode {
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	[Flags]
	public enum RigidbodyConstraints {
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	/// <summary>A set of layers as a bit mask, convertible to and from int.</summary>
	public struct LayerMask {
		int mask;
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int v) { LayerMask m = new LayerMask(); m.mask = v; return m; }
	}

	/// <summary>One point where two colliders touch; the normal points from the other collider into this one.</summary>
	public struct ContactPoint {
		internal Vector3 m_Point, m_Normal;
		internal Collider m_This, m_Other;
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
	}

	/// <summary>What a ray hit: point, surface normal, distance along the ray and the collider.</summary>
	public struct RaycastHit {
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	/// <summary>
	/// Handed to OnCollisionEnter/Stay/Exit: the other side (its collider, rigidbody and object), the
	/// contact points seen from the receiver and the relative velocity at the moment of contact.
	/// </summary>
	public class Collision {
		internal Collider m_Collider;
		internal Rigidbody m_Rigidbody;
		internal GameObject m_GameObject;
		internal Transform m_Transform;
		internal ContactPoint[] m_Contacts;
		internal Vector3 m_RelativeVelocity;

		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Rigidbody; } }
		/// <summary>The rigidbody's object when the other collider has one, else the collider's.</summary>
		public GameObject gameObject { get { return m_GameObject; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
	}
}
