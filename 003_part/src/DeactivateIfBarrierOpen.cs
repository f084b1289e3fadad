/*
 * Hides this object when the saved openBarriers flags include its barrier.
 */
using System;
using UnityEngine;

[Serializable]
public class DeactivateIfBarrierOpen : MonoBehaviour {
	public Barrier barrier;
	
	public void Awake() {
		SavedGame.Load((s) => {
			if ((s.openBarriers & barrier) != 0) gameObject.SetActive(false);
		});
	}
}
