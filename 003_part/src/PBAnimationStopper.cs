/*
 * Stops playback on customAnimationTarget, or on this GameObject's Animation when unassigned, at
 * each push-button event.
 */
using System;
using UnityEngine;

[Serializable]
public class PBAnimationStopper : MonoBehaviour, IPBListener
{
	public Animation customAnimationTarget;
	
	public void OnPushButton () {
		if (customAnimationTarget) customAnimationTarget.Stop();
		else animation.Stop();
	}
}
