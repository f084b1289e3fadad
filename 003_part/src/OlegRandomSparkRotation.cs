/*
 * Each changeDelay seconds, sets a random x angle from 180 to 360 with y at 90. It then restarts
 * itself as a new coroutine.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class OlegRandomSparkRotation : MonoBehaviour {
	public float changeDelay = 0.2f;

	public void Awake() {
    	StartCoroutine(ChooseNewDirection());
	}

    public IEnumerator ChooseNewDirection() {
		transform.eulerAngles = new Vector3(180 + UnityEngine.Random.value * 180, 90, 0);
    	yield return new WaitForSeconds(changeDelay);
    	StartCoroutine(ChooseNewDirection());
    }
}
