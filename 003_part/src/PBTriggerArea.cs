/*
 * A trigger volume that pushes every IPBListener on its object when something enters. In Once mode
 * it fires once and then stays spent until the next scene entry re-arms it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(BoxCollider))]
public class PBTriggerArea : BasicTriggerArea, ISceneBehaviour
{
	public PBTriggerAreaMode mode;
	public List<string> _triggingTypes;
	List<IPBListener> listeners;
	bool spent;
	
	public PBTriggerArea () {
		_triggingTypes = new List<string>();
		listeners = new List<IPBListener>();
	}
	
	public override void Awake() {
		base.Awake();
		foreach(MonoBehaviour script in GetComponents<MonoBehaviour>()) 
			if (script is IPBListener)
				listeners.Add(script as IPBListener);

		// Each type name is resolved with Type.GetType into the base class's triggingTypes, and a
		// name that does not resolve becomes a null entry.
		triggingTypes = _triggingTypes.ConvertAll(i => Type.GetType(i)).ToArray();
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
