/*
 * Built on TriggerAreaCompound, it pushes every IPBListener on its object from OnEnter. In Once
 * mode it stays spent after the first entry until the next scene entry re-arms it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PBTriggerAreaCompound : TriggerAreaCompound, ISceneBehaviour
{
	public PBTriggerAreaMode mode;
	public List<string> triggingTypes;
	List<IPBListener> listeners;
	bool spent;
	
	public PBTriggerAreaCompound () {
		triggingTypes = new List<string>();
		listeners = new List<IPBListener>();
	}
	
	public override void Awake() {
		base.Awake();
		foreach(MonoBehaviour script in GetComponents<MonoBehaviour>()) 
			if (script is IPBListener)
				listeners.Add(script as IPBListener);
		// Every child area gets its own array resolved from the same names, and childAreas is read
		// after base.Awake, so it must be set by then.
		foreach(var area in childAreas)
			area.triggingTypes = triggingTypes.ConvertAll(i => Type.GetType(i)).ToArray();
	}
	
	public void PushButton() {
		foreach (var l in listeners) 
			l.OnPushButton();
	}
	
	public override void OnEnter (MonoBehaviour component) {
		if (!spent) {
			spent = mode == PBTriggerAreaMode.Once;
			PushButton();
		}
	}

	public override void OnSceneInit () {
	}

	public override void OnSceneEnter () {
		spent = false;
	}

	public override void OnSceneExit () {
	}

}
