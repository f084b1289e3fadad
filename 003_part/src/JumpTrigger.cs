/*
 * Makes predators that enter this box trigger from the chosen side jump until they leave it.
 * Entering predators are queued once each. A coroutine started on the first entry rechecks the
 * queue every 0.1 s and calls Jump on each predator still overlapping the box. A predator that no
 * longer overlaps gets NoJump and is dropped, and destroyed ones are dropped silently. The
 * coroutine ends once a pass drops every remaining predator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(BoxCollider))]
public class JumpTrigger : MonoBehaviour
{
	private System.Collections.Generic.List<Predator> predators = new System.Collections.Generic.List<Predator>();
	
	private bool runningPredatorsCheck;
	
	public JumpWhenComingFrom jumpWhenComingFrom;
	
	private Vector2[] _localAreaVertices;

	public Vector2[] localAreaVertices {
		get {
			// Computed on first use and cached, so later changes to the box are not picked up.
			if (_localAreaVertices == null)
				_localAreaVertices = MathOfPlanes.GetVertsFromBox(this);
			return _localAreaVertices;
		}
	}

	public IEnumerator CheckSoldiers ()
	{
		runningPredatorsCheck = true;
		while (runningPredatorsCheck) {
			List trash = new List();
			foreach (Predator predator in predators) {
				bool escaped = false, dead = false;
				if (!predator) {
					dead = true;
				} else if (!MathOfIntersection.HasIntersection(localAreaVertices, OtherToLocal.Transformed(predator.transform, this.transform, predator.verts))) {
					predator.NoJump();
					escaped = true;
				} 
				if (dead || escaped) {
					// Removal is deferred to after the loop because a List cannot be modified
					// while it is being enumerated.
					trash.Push(predator);
					// The check keeps running while at least one predator survives this pass.
					runningPredatorsCheck = predators.Count > trash.Count;
				} else {
					predator.Jump();
				}
			}
			foreach (object trashed in trash) {
				predators.Remove((Predator)RuntimeServices.Coerce(trashed, typeof(Predator)));
			}
			if (runningPredatorsCheck)
				yield return new WaitForSeconds(0.1f);
		}
	}
	
	public void OnTriggerEnter (Collider collider)
	{
		bool jump = false;
		if (jumpWhenComingFrom == JumpWhenComingFrom.Left)
			if (!(collider.transform.position.x >= transform.position.x))
				jump = true;
		if (jumpWhenComingFrom == JumpWhenComingFrom.Right)
			if (!(collider.transform.position.x <= transform.position.x))
				jump = true;
		if (jumpWhenComingFrom == JumpWhenComingFrom.BothDirections)
			jump = true;
		if (jump) {
			Predator goPredator = collider.gameObject.GetComponent<Predator>();
			// The membership test keeps a predator from being queued twice, and a running check is
			// never started twice.
			if (goPredator && RuntimeServices.op_NotMember(goPredator, predators)) {
				predators.Add(goPredator);
				if (!runningPredatorsCheck)
					StartCoroutine(CheckSoldiers());
			}
		}
	}

	[Serializable]
	public enum JumpWhenComingFrom
	{
		Left,
		Right,
		BothDirections
	}
}
