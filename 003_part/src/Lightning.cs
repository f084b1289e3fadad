/*
 * Lowers the renderer's material alpha by 0.06 every 0.03 seconds from Awake on. Starting from an
 * alpha of 1, it reaches zero after 17 steps, about half a second.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class Lightning : MonoBehaviour {

	public Transform startPointMiddle;
		
	private Renderer ourRenderer;
	
	public void Awake() {
		ourRenderer = GetComponent<Renderer>();
		StartCoroutine(FadeOut());
	}
		
	public IEnumerator FadeOut() {
		for(;;) {	
			ourRenderer.material.color = new Color(ourRenderer.material.color.r, ourRenderer.material.color.g, ourRenderer.material.color.b, ourRenderer.material.color.a -0.06f);
			yield return new WaitForSeconds(0.03f);
		}
	}
}
