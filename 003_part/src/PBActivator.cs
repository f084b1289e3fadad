/*
 * On a push-button event, activates remoteTarget when it is assigned, otherwise this component's
 * own GameObject.
 */
using System;
using UnityEngine;

[Serializable]
public class PBActivator : MonoBehaviour, IPBListener
{
	public GameObject remoteTarget;
	
	public void OnPushButton () {
		if (remoteTarget) remoteTarget.SetActive(true);
		else gameObject.SetActive(true);
	}
}
