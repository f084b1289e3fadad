// Part of the stand-in for the Unity engine: Joint and FixedJoint.
using System;

namespace UnityEngine {
	/// <summary>A joint on a Rigidbody's object, tied to connectedBody or, without one, to the world.</summary>
	public class Joint : Component {
		public Rigidbody connectedBody { get; set; }
		public float breakForce { get; set; } = float.PositiveInfinity;

		internal bool anchored, broken;
		internal Rigidbody anchorBody;

		/// <summary>Called before the bodies move each step; (re)takes the pose to keep when needed.</summary>
		internal virtual void Anchor() {}
		/// <summary>Called after the bodies moved: holds the body or breaks.</summary>
		internal virtual void Enforce(float dt) {}

		internal override void AfterClone(Component original) {
			anchored = false;
			broken = false;
			anchorBody = null;
		}
	}

	/// <summary>
	/// Holds its body at the pose it had against the connected body (or the world) when the joint was
	/// first stepped. The force the joint needs for that is mass times the velocity it takes away per
	/// step; more than breakForce breaks it: OnJointBreak(force) goes to the object, the joint is destroyed.
	/// </summary>
	public class FixedJoint : Joint {
		Vector3 localPosition;
		Quaternion localRotation;

		internal override void Anchor() {
			Rigidbody other = connectedBody;
			if (other == null) other = null;
			if (anchored && (object)anchorBody == (object)other) return;
			Transform t = transform;
			if (other != null) {
				localPosition = other.transform.InverseTransformPoint(t.position);
				localRotation = Quaternion.Inverse(other.transform.rotation) * t.rotation;
			} else {
				localPosition = t.position;
				localRotation = t.rotation;
			}
			anchorBody = other;
			anchored = true;
		}

		internal override void Enforce(float dt) {
			Rigidbody body = GetComponent<Rigidbody>();
			if (broken || !anchored || body == null || body.isKinematic) return;
			Rigidbody other = connectedBody;
			if (other == null) other = null;
			if ((object)other != (object)anchorBody) return;
			Transform t = transform;
			Vector3 position = localPosition, velocity = Vector3.zero, spin = Vector3.zero;
			Quaternion rotation = localRotation;
			if (other != null) {
				position = other.transform.TransformPoint(localPosition);
				rotation = other.transform.rotation * localRotation;
				velocity = other.stepVelocity;
				if (!other.isKinematic) spin = other.angularVelocity;
			}
			float force = body.mass * (body.velocity - velocity).magnitude / dt;
			if (force > breakForce) {
				broken = true;
				gameObject.SendMessage("OnJointBreak", force, SendMessageOptions.DontRequireReceiver);
				Object.Destroy(this);
				return;
			}
			t.position = position;
			t.rotation = rotation;
			body.velocity = velocity;
			body.angularVelocity = spin;
			body.stepVelocity = velocity;
		}
	}
}
