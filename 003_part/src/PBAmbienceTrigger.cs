/*
 * Forwards each push-button event to the inherited AmbienceTrigger Trig method.
 */
using System;
using UnityEngine;

[Serializable]
public class PBAmbienceTrigger : AmbienceTrigger, IPBListener
{
	public void OnPushButton () {
		Trig();
	}
}
