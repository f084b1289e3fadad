/*
 * Logs the game time of each push-button event, with this component as context.
 */
using System;
using UnityEngine;

[Serializable]
public class PBDebugger : MonoBehaviour, IPBListener
{
	public void OnPushButton () {
		Debug.Log("PushButton at " + Time.time + " seconds!", this);
	}
}
