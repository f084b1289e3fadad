/*
 * Pushes every IPBListener on its object delay seconds after PushButton is called. The wait can
 * start on Awake or on enable, depending on the flags, and leaving the scene cancels any pending
 * wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PBTriggerDelay : SceneBehaviour
{
	public float delay;
	public bool startCountingOnAwake;
	public bool startCountingOnEnable;
	List<IPBListener> listeners;
	
	public PBTriggerDelay () {
		listeners = new List<IPBListener>();
	}

	public override void Awake() {
		foreach(MonoBehaviour script in GetComponents<MonoBehaviour>()) 
			if (script is IPBListener)
				listeners.Add(script as IPBListener);
		if (startCountingOnAwake)
			PushButton();
	}
	
	public void OnEnable() {
		if (startCountingOnEnable)
			PushButton();
	}
		
	public void PushButton () {
		// Each call starts a separate coroutine, so two pushes within the delay fire the listeners
		// twice.
		StartCoroutine(Wait());
	}
		
	public IEnumerator Wait () {
		yield return new WaitForSeconds(delay);
		foreach (var l in listeners) 
			l.OnPushButton();
    }

	public override void OnSceneExit () {
		StopAllCoroutines();
	}
}
