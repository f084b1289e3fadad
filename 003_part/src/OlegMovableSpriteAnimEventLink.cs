/*
 * Forwards a StopSparks call on this object to the linked spark loop.
 */
using UnityEngine;
using System;

[Serializable]
public class OlegMovableSpriteAnimEventLink : MonoBehaviour {
	public OlegSparkLoop sparks;

	public void StopSparks() {
		sparks.StopSparks();
	}
}
