// Part of the stand-in for the Unity engine: Transform (local TRS, hierarchy, world conversions).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Position, rotation and scale relative to the parent; every GameObject has one.
	/// Enumerating it gives the children.</summary>
	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		public Vector3 position
		{
			get { return m_parent is null ? lp : m_parent.TransformPoint(lp); }
			set { lp = m_parent is null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent is null ? lr : m_parent.rotation * lr; }
			set { lr = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>Product of the scales up the hierarchy (rotation skew ignored).</summary>
		public Vector3 lossyScale { get { return m_parent is null ? ls : Vector3.Scale(m_parent.lossyScale, ls); } }

		/// <summary>
		/// forward has only a getter in this stub, unlike Unity, where setting it turns the
		/// transform so its forward axis faces the given direction.
		/// </summary>
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls);
				return m_parent is null ? m : m_parent.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 v = lp + lr * Vector3.Scale(ls, position);
			return m_parent is null ? v : m_parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 v = m_parent is null ? position : m_parent.InverseTransformPoint(position);
			return Divide(Quaternion.Inverse(lr) * (v - lp), ls);
		}
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		static Vector3 Divide(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}
		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }

		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) lr = lr * q;
			else rotation = q * rotation;
		}

		/// <summary>Turns the transform by <paramref name="angle"/> degrees about the axis through the point.</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		// ---- hierarchy ----

		/// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent is not null && parent.destroyed) parent = null;
			if (ReferenceEquals(parent, m_parent)) return;
			for (Transform t = parent; t is not null; t = t.m_parent)
				if (ReferenceEquals(t, this)) { Debug.LogError("Can't make " + name + " a child of itself"); return; }
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			m_parent?.children.Remove(this);
			m_parent = parent;
			parent?.children.Add(this);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
				ls = parent is null ? s : Divide(s, parent.lossyScale);
			}
			if (!m_go.asset) Host.RefreshTree(m_go);
		}

		public Transform root { get { Transform t = this; while (t.m_parent is not null) t = t.m_parent; return t; } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException in this stub, where
		/// Unity throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t is not null; t = t.m_parent) if (ReferenceEquals(t, parent)) return true;
			return false;
		}

		/// <summary>The descendant at the path of child names ("a/b"), or null.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children) if (c.m_go.m_name == part) { next = c; break; }
				if (next is null) return null;
				t = next;
			}
			return t;
		}

		/// <summary>
		/// This stub enumerates a copy of the children taken at the start, so children added or
		/// moved during the loop don't change it; Unity's enumerator reads the live children by
		/// index.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
