/*
 * Fades an Attractor's strength and its MagneticBuffer's idle and maximum strengths by one
 * multiplier, applied to the values cached in Awake. A push-button event stops any running fade.
 * It then either jumps to the end value or starts a chain of Fade coroutines. Each applies the
 * multiplier, steps it, waits 0.05 s and starts the next.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PBMagnetFader : SceneBehaviour, IPBListener
{	
	
	public Attractor target;
	public float speed = 1;
	public FadeType type = PBMagnetFader.FadeType.FadeIn;
	public bool skipToEnd;
	
	[Serializable]
	public enum FadeType { FadeIn, FadeOut }
	
	private MagneticBuffer buffer;
	
	private float currentStrMult;
	
	private float originalAttrStr;
	private float originalBfrIdle;
	private float originalBfrMax;
	
	public void Awake() {
		originalAttrStr = target.strength;
		buffer = target.GetComponent<MagneticBuffer>();
		originalBfrIdle = buffer.idleStrength;
		originalBfrMax = buffer.maxStrength;
	}
	
	public void OnPushButton () {
		StopAllCoroutines();
		if (skipToEnd) {
			currentStrMult = type == FadeType.FadeIn ? 1 : 0;
			SetValues(currentStrMult);
		}
		else {
			currentStrMult = type == PBMagnetFader.FadeType.FadeIn ? 0 : 1;
			StartCoroutine(Fade());
		}
	}
	
	public IEnumerator Fade() {
		SetValues(currentStrMult);
		
		bool keepGoing = false;
		
		if (type == FadeType.FadeIn) {
			// Each step moves the multiplier by speed times 0.05. At speed 1 it runs 0, 0.05, 0.10
			// and so on, reaching 1 after about 20 steps, about one second.
			currentStrMult += speed * 0.05f;
			if (currentStrMult < 1) keepGoing = true;
		}
		else if (type == PBMagnetFader.FadeType.FadeOut) {
			currentStrMult -= speed * 0.05f;
			if (currentStrMult > 0) keepGoing = true;
		}
		
		yield return new WaitForSeconds(0.05f);
		
		
		if (keepGoing) StartCoroutine(Fade());
		else SetValues(currentStrMult = Mathf.Clamp01(currentStrMult));
		
		yield break;
	}
	
	public void SetValues(float multiplier) {
		target.strength = originalAttrStr * currentStrMult;
		buffer.idleStrength = originalBfrIdle * currentStrMult;
		buffer.maxStrength = originalBfrMax * currentStrMult;
	}
	
	public override void OnSceneExit() {
		StopAllCoroutines();
	}
}
