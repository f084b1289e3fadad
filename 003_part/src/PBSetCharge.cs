/*
 * On each push it applies the configured charge to the target attractor.
 */
using System;
using UnityEngine;

[Serializable]
public class PBSetCharge : MonoBehaviour, IPBListener
{
	public Charge charge;
	public Attractor target;

	public void OnPushButton()
	{
		target.SetCharge(charge);
	}
}
