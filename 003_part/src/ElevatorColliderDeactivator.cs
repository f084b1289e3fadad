/*
 * When a Tag enters the area, deactivates the GameObject of that Tag's BoxCollider for duration
 * seconds and then reactivates it.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ElevatorColliderDeactivator : BasicGenericTriggerArea<Tag> {
	
	public float duration;
	
	public override void OnEnter(Tag t) {
		StartCoroutine(DeactivateForAWhile(t.GetComponent<BoxCollider>()));
	}
	
	public IEnumerator DeactivateForAWhile(BoxCollider c) {
		c.gameObject.SetActive(false);
		yield return new WaitForSeconds(duration);
		c.gameObject.SetActive(true);
	}
}
