/*
 * Loop plays the particles, starts the light after delayToLightStart, and restarts after the
 * particle duration. StartSparks stops first so only one loop runs.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class OlegSparkLoop : MonoBehaviour {
	public float delayToLightStart = 0.1f;
    public ParticleSystem particles;
    public Animation sparkLight;

	public void Awake() {
    	StartCoroutine(Loop());
	}

	public void StartSparks() {
		StopSparks();
    	StartCoroutine(Loop());
	}

	public void StopSparks() {
		StopAllCoroutines();
	}

    public IEnumerator Loop() {
    	particles.Play();
    	yield return new WaitForSeconds(delayToLightStart);
    	sparkLight.Play();
    	yield return new WaitForSeconds(particles.duration - delayToLightStart);
    	StartCoroutine(Loop());
    }
}
