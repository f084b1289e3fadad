/*
 * Switches every light listed by the required LightManager on when the first player enters this
 * box, and off when the last one escapes or dies.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent (typeof (LightManager))]
public class LightArea : BasicPlayerArea {

	private LightManager lm;

	/// <summary>
	/// base.Awake is kept so the parent compound lookup still happens.
	/// </summary>
	public override void Awake () {
		base.Awake();
		lm = GetComponent<LightManager>();
	}

	public void LightsOff () {
		foreach (DimmableLight light in lm.lights) {
			light.TurnOff();
		}
	}

	public override void OnFirstPlayerEnter () {
		foreach (DimmableLight light in lm.lights) {
			light.TurnOn();
		}
	}

	public override void OnLastPlayerEscaped () {
		LightsOff();
	}

	public override void OnLastPlayerDead () {
		LightsOff();
	}

}
