/*
 * Charged trigger hitbox: it makes its BoxCollider a trigger, adds a kinematic rigidbody without
 * gravity when none exists, and switches the collider on and off every 0.1 seconds while holding a
 * charge.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof (BoxCollider))]
[System.Serializable]
public class StaffChargeHand : MonoBehaviour {
	public Charge _charge;
	public Charge charge {
		get { return _charge; }
		set { _charge = value; }
	}

	public StaffChargeHand() {
		_charge = Charge.Neutral;
	}

	public void Awake() {
		collider.isTrigger = true;
		
		// Rigidbody required to register trigger events
		if (!GetComponent<Rigidbody>()) {
			var rigidbody = (Rigidbody)gameObject.AddComponent(typeof(Rigidbody));
			rigidbody.useGravity = false;
			rigidbody.isKinematic = true;
		}
	}
	
	public void Start() {
		// Stopping any running coroutines first leaves only one Pulse loop running.
		StopAllCoroutines();
		StartCoroutine(Pulse());
	}
	
	/// <summary>
	/// The collider is on for 0.1 seconds, then off for 0.1 seconds, which gives a 0.2 second cycle
	/// that repeats while the component runs coroutines.
	/// </summary>
	public IEnumerator Pulse() {
		while (true) {
			collider.enabled = true;
			yield return new WaitForSeconds(0.1f);
			collider.enabled = false;
			yield return new WaitForSeconds(0.1f);
		}
	}
}
