/*
 * A base trigger: PushButton notifies every IPBListener component on the same object, gathered
 * once in Awake, and subclasses choose when to call it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PBTrigger : MonoBehaviour 
{
	List<IPBListener> listeners;
	
	public PBTrigger () {
		listeners = new List<IPBListener>();
	}
	
	public virtual void Awake() {
		foreach(MonoBehaviour script in GetComponents<MonoBehaviour>()) 
			if (script is IPBListener)
				listeners.Add(script as IPBListener);
	}
	
	public void PushButton() {
		foreach (var l in listeners) 
			l.OnPushButton();
	}
}
