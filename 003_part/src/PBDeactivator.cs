/*
 * Deactivates this GameObject on a push-button event, either at once or, when skipFirstFrame is
 * set, after the next fixed physics step.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PBDeactivator : MonoBehaviour, IPBListener
{
	public bool skipFirstFrame;
	
	public void OnPushButton () {
		if (skipFirstFrame) StartCoroutine(Waiter());
		else gameObject.SetActive(false);
	}
	
	public IEnumerator Waiter() {
		yield return new WaitForFixedUpdate();
		if (gameObject) gameObject.SetActive(false);
	}
}
