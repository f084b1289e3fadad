/*
 * On a push-button event, deactivates every GameObject in targets, in array order.
 */
using System;
using UnityEngine;

[Serializable]
public class PBDeactivateArray : MonoBehaviour, IPBListener
{
	public GameObject[] targets;
	
	public void OnPushButton () {
		for (var i = 0; i < targets.Length; i++) {
			var target = targets[i];
			target.SetActive(false);
		}
	}
}
