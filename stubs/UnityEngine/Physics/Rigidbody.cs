// Part of the stand-in for the Unity engine: Rigidbody, a body the simple physics step moves.
using System;

namespace UnityEngine {
	/// <summary>
	/// Each fixed step a non-kinematic body gains gravity (if useGravity) and the forces added since the
	/// last step, loses speed to drag, drops the frozen axes and moves its own transform. A kinematic
	/// body moves only by MovePosition (or its transform) and pushes dynamic bodies it runs into.
	/// </summary>
	public class Rigidbody : Component {
		const float MaxAngularVelocity = 7f;

		float m_Mass = 1f;
		Vector3 forceSum, impulseSum, torqueSum, angularImpulseSum;
		bool hasMoveTarget;
		Vector3 moveTarget;
		/// <summary>Velocity this step for contacts: the velocity, or a kinematic body's MovePosition motion.</summary>
		internal Vector3 stepVelocity;

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get { return m_Mass; } set { m_Mass = Mathf.Max(value, 1e-7f); } }
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		/// <summary>Local to the body's transform.</summary>
		public Vector3 centerOfMass { get; set; }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		public Vector3 position {
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) {
			switch (mode) {
				case ForceMode.Force: forceSum += force; break;
				case ForceMode.Acceleration: forceSum += force * mass; break;
				case ForceMode.Impulse: impulseSum += force; break;
				case ForceMode.VelocityChange: impulseSum += force * mass; break;
			}
		}

		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode) {
			Vector3 inertia = Inertia();
			switch (mode) {
				case ForceMode.Force: torqueSum += torque; break;
				case ForceMode.Acceleration: torqueSum += Vector3.Scale(torque, inertia); break;
				case ForceMode.Impulse: angularImpulseSum += torque; break;
				case ForceMode.VelocityChange: angularImpulseSum += Vector3.Scale(torque, inertia); break;
			}
		}

		/// <summary>The force plus the torque it makes about the world centre of mass.</summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) {
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		/// <summary>Takes effect in the next physics step.</summary>
		public void MovePosition(Vector3 position) {
			moveTarget = position;
			hasMoveTarget = true;
		}

		/// <summary>Inertia per world axis, from the box around the body's own collider (a unit cube without one).</summary>
		internal Vector3 Inertia() {
			Vector3 d = Vector3.one;
			Collider c = GetComponent<Collider>();
			if (c != null) {
				Vector3 min, max;
				c.WorldBox(out min, out max);
				d = max - min;
			}
			float k = mass / 12f;
			return new Vector3(Mathf.Max(k * (d.y * d.y + d.z * d.z), 1e-6f),
				Mathf.Max(k * (d.x * d.x + d.z * d.z), 1e-6f),
				Mathf.Max(k * (d.x * d.x + d.y * d.y), 1e-6f));
		}

		internal bool FrozenPosition(int axis) { return ((int)constraints & (2 << axis)) != 0; }

		Vector3 Freeze(Vector3 v, int firstBit) {
			int c = (int)constraints;
			if ((c & firstBit) != 0) v.x = 0f;
			if ((c & (firstBit << 1)) != 0) v.y = 0f;
			if ((c & (firstBit << 2)) != 0) v.z = 0f;
			return v;
		}

		/// <summary>One fixed step of motion; see the class summary.</summary>
		internal void Integrate(float dt) {
			Transform t = transform;
			Vector3 start = t.position;
			if (isKinematic) {
				stepVelocity = Vector3.zero;
				if (hasMoveTarget) {
					stepVelocity = (moveTarget - start) / dt;
					t.position = moveTarget;
				}
				ClearAccumulators();
				return;
			}
			Vector3 v = velocity;
			if (useGravity) v += Physics.gravity * dt;
			v += (forceSum * dt + impulseSum) / mass;
			v *= Mathf.Clamp01(1f - drag * dt);
			Vector3 inertia = Inertia();
			Vector3 dw = torqueSum * dt + angularImpulseSum;
			Vector3 w = angularVelocity + new Vector3(dw.x / inertia.x, dw.y / inertia.y, dw.z / inertia.z);
			w *= Mathf.Clamp01(1f - angularDrag * dt);
			if (w.magnitude > MaxAngularVelocity) w = w.normalized * MaxAngularVelocity;
			velocity = Freeze(v, 2);
			angularVelocity = Freeze(w, 16);
			stepVelocity = velocity;
			t.position = hasMoveTarget ? moveTarget : start + velocity * dt;
			float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 0f) t.rotation = Quaternion.AngleAxis(angle, angularVelocity.normalized) * t.rotation;
			ClearAccumulators();
		}

		void ClearAccumulators() {
			forceSum = impulseSum = torqueSum = angularImpulseSum = Vector3.zero;
			hasMoveTarget = false;
		}

		internal override void AfterClone(Component original) {
			ClearAccumulators();
			stepVelocity = Vector3.zero;
		}
	}
}
