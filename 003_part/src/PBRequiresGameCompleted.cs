/*
 * Lets a push through only when the saved game's completion flag matches the mode: on each push it
 * loads the saved state through a callback and, on a match, forwards the push to every IPBListener
 * found on target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PBRequiresGameCompleted : MonoBehaviour, IPBListener
{
	public GameObject target;
	public GameCompletedRequirementMode mode;
	
	List<IPBListener> listeners;
	
	public PBRequiresGameCompleted () {
		listeners = new List<IPBListener>();
	}
	
	public void Awake() {
		// Listeners are gathered once here, so target must be assigned before Awake, and listeners
		// added later are never notified.
		foreach(MonoBehaviour component in target.GetComponents<MonoBehaviour>()) 
			if (component is IPBListener)
				listeners.Add(component as IPBListener);
	}
	
	public void OnPushButton () {
		SavedGame.Load(delegate (SavedGameState s) {
			if ((s.gameComplete && mode == GameCompletedRequirementMode.RequireCompleted) ||
				(!s.gameComplete && mode == GameCompletedRequirementMode.RequireNotCompleted))  
				foreach (var l in listeners) 
					if (l !=  null)
						l.OnPushButton();
		});
	}
}
