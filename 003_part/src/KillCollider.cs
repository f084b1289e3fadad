/*
 * Kills, through Lethal.Kill, each component of a configured type found on a body that collides
 * with it, and marks its position with a gizmo icon.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class KillCollider : Lethal{	

	public override void Awake() {
		base.Awake();
	}

	public void OnCollisionEnter(Collision collision) {
		foreach(System.Type t in _triggingTypes) {		
	
			Component toBeDestroyed = collision.collider.GetComponent(t);
			if(toBeDestroyed) Kill(toBeDestroyed);
		}
	}	

	public void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "Killzone.png", true);
	}

}
