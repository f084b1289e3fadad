/*
 * Fires PushButton when a collider carrying a Player component enters this trigger.
 */
using System;
using UnityEngine;

[Serializable]
public class PBCollisionTrigger : PBTrigger
{	
	public void OnTriggerEnter(Collider other) {
		if (other.GetComponent<Player>()) PushButton();
	}
}
