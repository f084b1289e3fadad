/*
 * Plays the named clip on customAnimationTarget when a push-button event arrives, falling back to
 * this GameObject's Animation.
 */
using System;
using UnityEngine;

[Serializable]
public class PBAnimationActivator : MonoBehaviour, IPBListener
{
	public string animationName;
	public Animation customAnimationTarget;
	
	public void OnPushButton () {
		if (customAnimationTarget) customAnimationTarget.Play(animationName);
		else animation.Play(animationName);
	}
}
