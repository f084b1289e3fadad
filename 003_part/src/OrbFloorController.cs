using UnityEngine;
using System;

/// <summary>
/// The floor under the boss: OpenFloor plays its breaking clip and takes away its colliders, so
/// the player falls with the boss; ResetFloor plays it whole again and gives the colliders back.
/// </summary>
[Serializable]
public class OrbFloorController : MonoBehaviour {
	/// <summary>
	/// The most recently woken controller.
	/// </summary>
	[NonSerialized]
	public static OrbFloorController controller;

	public Animation floorAnimation;
	public Collider[] floorColliders;

	public void Awake() {
		controller = this;
	}

	public void OpenFloor() {
		floorAnimation.Play("floorOpen");
		foreach (Collider c in floorColliders) c.enabled = false;
	}

	public void ResetFloor() {
		floorAnimation.Play("floorReset");
		foreach (Collider c in floorColliders) c.enabled = true;
	}
}
