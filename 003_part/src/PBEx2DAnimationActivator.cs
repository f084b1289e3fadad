/*
 * Plays the named clip on the exSpriteAnimation that Awake found on this GameObject, at each
 * push-button event.
 */
using System;
using UnityEngine;

[Serializable]
public class PBEx2DAnimationActivator : MonoBehaviour, IPBListener
{
	public string animationName;
	private exSpriteAnimation animations;
	
	public void Awake() {
		animations = GetComponent<exSpriteAnimation>();
	}
	
	public void OnPushButton () {
		animations.Play(animationName);
	}
}
