/*
 * Hides its object on Awake unless the saved game is marked complete.
 */
using System;
using UnityEngine;

[Serializable]
public class DeactivateUnlessGameCompleted : MonoBehaviour {
	public void Awake() {
		SavedGame.Load((s) => {
			if (!s.gameComplete) gameObject.SetActive(false);
		});
	}
}
