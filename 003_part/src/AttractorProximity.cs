/*
 * Trigger child of an Attractor that registers entering attractors in the parent's shared
 * register, as attracted, glowing or both per type. Every entering attractor is registered, but
 * only pairs with a non-kinematic body are tracked; a coroutine then polls once per fixed
 * timestep, testing each tracked attractor's corners, moved into this trigger's space, against its
 * own box. Those that no longer overlap or are destroyed are unregistered, and polling stops when
 * none remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(Rigidbody))]
public class AttractorProximity :SceneBehaviour
{
	public ProximityType type;	
	[NonSerialized]
	public AttractorNeighbourRegister neighbours;
	public List<Attractor> local;
	
	Vector2[] verts;
	
	Attractor parent;

	public AttractorProximity(){local=new List<Attractor>(); deactivated=new List<Attractor>();}	
	public void Awake()
	{
		parent=transform.parent.GetComponent<Attractor>();
		if (!parent) Debug.LogError("AttractorProximity is not child of an Attractor", this);		
		verts = MathOfPlanes.GetVertsFromBox(this);
	}
	
	public void RegisterNeighbour(Attractor a, bool v) {
		// neighbours is set by the parent Attractor's Awake; until then registration is skipped.
		if (neighbours!=null) {
		if (type==ProximityType.Attraction) neighbours.SetAttracted(a,v);
		else if (type==ProximityType.Glow) neighbours.SetGlowing(a,v);
		else neighbours.SetBoth(a,v);
		}
	}
		
	// Triggers from regular colliders
	public void OnTriggerEnter(Collider collider)
	{
		Attractor a = collider.GetComponent<Attractor>();
		
		if (a && a!=parent && !local.Contains(a)) {
			RegisterNeighbour(a,true);
			if (!parent.isKinematic || !a.isKinematic) {
				local.Add(a);
				// The flag stops a second coroutine from starting.
				if (!runningNeighbourCheck) StartCoroutine("CheckNeighbours");
			}
		}
	}
	
	public bool runningNeighbourCheck;
	List<Attractor> deactivated;
	
	// Deactivating the object stops the polling coroutine with the flag still set, as disabling
	// stops it here, so it starts again on enable while neighbours are tracked.
	public void OnDisable() { StopCoroutine("CheckNeighbours"); }
	public void OnEnable() { if (runningNeighbourCheck) StartCoroutine("CheckNeighbours"); }
	
	public IEnumerator CheckNeighbours() {
		runningNeighbourCheck=true;
		while(runningNeighbourCheck) {
			var activeNeighbours=0;
			deactivated.Clear();
			foreach(var a in local) {
				if (a && MathOfPlanes.RectIntersectsRect(verts, OtherToLocal.Transformed(a.transform,transform, a.verts))) activeNeighbours++;
				else deactivated.Add(a);
			}
			foreach(var a in deactivated) {
				
				local.Remove(a);						
				RegisterNeighbour(a,false);
			}
			
			// Waits one fixed timestep between checks.
			if (activeNeighbours>0) yield return new WaitForSeconds(Time.fixedDeltaTime);
			else runningNeighbourCheck=false;
		}
	}
}
