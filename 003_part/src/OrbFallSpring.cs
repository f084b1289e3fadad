using UnityEngine;
using System;

/// <summary>
/// Holds the falling boss on a spring: while online, each physics step pulls the body toward the
/// anchor by spring times the distance and brakes it by damper times its velocity, so it sways
/// about the anchor as it falls. Offline the body is kinematic and still.
/// </summary>
[Serializable]
public class OrbFallSpring : MonoBehaviour {
	public Rigidbody body;
	public Transform anchor;
	public float spring = 50f;
	public float damper = 5f;

	private bool online;

	public void GoOnline() {
		online = true;
		body.isKinematic = false;
	}

	public void GoOffline() {
		online = false;
		body.velocity = Vector3.zero;
		body.isKinematic = true;
	}

	public void FixedUpdate() {
		if (online) {
			Vector3 pull = (anchor.position - body.position) * spring - body.velocity * damper;
			body.AddForce(pull, ForceMode.Acceleration);
		}
	}
}
