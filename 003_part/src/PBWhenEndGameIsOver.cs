/*
 * Pushes listeners at Start if there are no EndGame transition objects. Otherwise it checks once a
 * second until the list is empty, then waits five more seconds before pushing.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PBWhenEndGameIsOver : PBTrigger
{
	public void Start() {
		if (EndGame.transitionObjects.Count == 0)
			PushButton();
		else
			StartCoroutine(WaitForEndGame());
	}

	public IEnumerator WaitForEndGame() {
		yield return new WaitForSeconds (1.0f);
		while (EndGame.transitionObjects.Count != 0) {
			yield return new WaitForSeconds (1.0f);
		}
		yield return new WaitForSeconds (5.0f);
		PushButton ();
	}
}
