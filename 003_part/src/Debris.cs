/*
 * Fades a debris object and its listed parts. After timeToWaitBeforeFading seconds, or at once
 * through FadeOutNow, each frame lowers every material alpha by fadeSpeed per second, and the
 * object is destroyed once its own alpha reaches 0.01.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Debris : MonoBehaviour {

	public GameObject[] partsOfThisDebris;
	public int timeToWaitBeforeFading;
	
	bool fadeOut;
	float fadeSpeed;
	
	public Debris() {
		timeToWaitBeforeFading = 7;
	}
	
	public void Start () {
	}
	
	public void Awake() {
		fadeOut = false;
		StartCoroutine(FadeOutWait());
		
		fadeSpeed = 0.5F;
	}
	
	public void Update () {
		if (fadeOut) {
			foreach (var item in partsOfThisDebris) {
				var partAlpha = item.renderer.material.color.a - fadeSpeed * Time.deltaTime;
				var color = item.renderer.material.color;
				color.a = partAlpha;
				item.renderer.material.color = color;
			}

			var alpha = renderer.material.color.a - fadeSpeed * Time.deltaTime;
			var newColor = renderer.material.color;
			newColor.a = alpha;
			renderer.material.color = newColor;
			if (renderer.material.color.a <= 0.01) UnityEngine.Object.Destroy(gameObject);
		}
	}

	public IEnumerator FadeOutWait()
	{
		// A wait of zero never starts the timed fade, leaving FadeOutNow as the only trigger.
		if (timeToWaitBeforeFading != 0) {
			yield return new WaitForSeconds(timeToWaitBeforeFading);
			fadeOut = true;
		}
	}
	
	public void FadeOutNow() {
		fadeOut = true;
	}
}
