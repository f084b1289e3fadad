/*
 * Flips the referenced PBAnimationTrigger's paused flag at every push-button event, halting or
 * resuming its loop. Awake warns when that trigger is on this GameObject.
 */
using System;
using UnityEngine;

[Serializable]
public class PBAnimationTriggerToggle : MonoBehaviour, IPBListener
{
	public PBAnimationTrigger trigger;
	
	public void Awake() {
		if (trigger == GetComponent<PBAnimationTrigger>()) Debug.LogWarning("PBAnimationTriggerToggle can not be attached to PBAnimationTrigger. Both use OnPushButton event.", this);
	}
	
	public void OnPushButton () {
		trigger.paused = !trigger.paused;
	}
}
