using System;
using UnityEngine;

[Serializable]
public class PBDeactivateArray : MonoBehaviour, IPBListener
{
	public GameObject[] targets;
	
	public void OnPushButton () {
		var i = targets;
		for (var up = 0; up < i.Length; up = up + 1) {
			var target = i[up];
			// A null entry in targets would throw and stop the remaining targets from being
			// deactivated.
			target.SetActive(false);
		}
	}
}
