/*
 * Plays this object's animation and fires PushButton after random waits between minimumWaitTime
 * and maximumWaitTime, either once followed by deactivation or in an endless loop. The lightningOn
 * flag lets Start and OnEnable start one coroutine per activation between them. OnDisable clears
 * the flag so the next enable starts a fresh one.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PBAnimationTrigger : PBTrigger
{
	
	public float minimumWaitTime;
	public float maximumWaitTime;
	public bool fireOnce;
	
	public bool dontFireIfVertexLit;
	
	//Probably only used for puzzle lightning rods. Pauses firing after each cycle
	public bool paused;
	
	private bool animationDisabled;
	
	private bool lightningOn;
	
	public PBAnimationTrigger() {	
		minimumWaitTime = 1;
		maximumWaitTime = 3;
	}
	
	public void Start() {
		
		var camera = CameraController.controller ? CameraController.controller.cam : null;
		
		var isUsingVertexLit = camera && camera.actualRenderingPath == RenderingPath.VertexLit;
		// This is decided once, in Start. When dontFireIfVertexLit is set and the camera renders
		// VertexLit, the animation is skipped but PushButton still fires.
		animationDisabled = dontFireIfVertexLit && isUsingVertexLit;
		
		if (!lightningOn) {
			lightningOn = true;
			if (fireOnce) StartCoroutine(WaitAndFireAndDeactivate());
			else StartCoroutine(WaitAndFireLoop());
		}
	}
	
	public void OnEnable() {
		if (!lightningOn) {
			lightningOn = true;
			if (fireOnce) StartCoroutine(WaitAndFireAndDeactivate());
			else StartCoroutine(WaitAndFireLoop());
		}
	}

	public void OnDisable() {
		lightningOn = false;
	}
	
	public IEnumerator WaitAndFireAndDeactivate() {
		yield return new WaitForSeconds( UnityEngine.Random.Range(minimumWaitTime, maximumWaitTime) );
		if (!animationDisabled) animation.Play();
		PushButton();
		// The deactivation wait uses the clip's length even when playback was skipped.
		yield return new WaitForSeconds( animation.clip.length );
		gameObject.SetActive(false);
	}
	
	public IEnumerator WaitAndFireLoop() {
		while (true) {
			yield return new WaitForSeconds( UnityEngine.Random.Range(minimumWaitTime, maximumWaitTime) );
			if (!paused) {
				if (!animationDisabled) animation.Play();
				PushButton();
			}
		}
	}
}
