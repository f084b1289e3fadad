/*
 * Pairs an attractor with the charge it takes when switched on and an optional glow object, so
 * that both change together when it is switched on or off.
 */
using System;
using UnityEngine;


public partial class OrbBoss : SceneBehaviour {
	[Serializable]
	public class FlippableAttractor {
		public Attractor			attractor;
		public Charge				targetCharge;
		public GameObject			fakeGlow;
	
		public void TurnOn() {
			attractor.SetCharge(targetCharge);
			if(fakeGlow) fakeGlow.SetActive(true);
		}
		
		public void TurnOff() {
			attractor.SetCharge(Charge.Neutral);
			if(fakeGlow) fakeGlow.SetActive(false);
		}
	}
}
