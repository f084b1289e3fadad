/*
 * Pushes its rigidbody up with a constant force of 700 on every physics step.
 */
using UnityEngine;
using System;
[Serializable]
public class headbaloon : MonoBehaviour {

	public void FixedUpdate() {
		rigidbody.AddForce (new Vector3 (0, 700, 0));
	}
}
