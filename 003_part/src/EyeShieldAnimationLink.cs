/*
 * Relays eyelid close and open sound calls to the assigned OrbBoss.
 */
using UnityEngine;
using System;

[Serializable]
public class EyeShieldAnimationLink : MonoBehaviour {
	public OrbBoss orbBoss;
	
	public void EyelidsCloseSound() {
		orbBoss.EyelidsCloseSound();
	}
	public void EyelidsOpenSound() {
		orbBoss.EyelidsOpenSound();
	}
}
