/*
 * At scene init it loads the saved state and pushes every IPBListener on this object when the
 * chosen orb's found flag matches the mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PBRequiresOrb : SceneBehaviour
{
	public Orb orb;
	public OrbRequirementMode mode;
	
	List<IPBListener> listeners;
	
	public PBRequiresOrb () {
		listeners = new List<IPBListener>();
	}
	
	public void Awake() {
		foreach(MonoBehaviour component in GetComponents<MonoBehaviour>()) 
			if (component is IPBListener)
				listeners.Add(component as IPBListener);
	}

	public override void OnSceneInit () { 
		SavedGame.Load(delegate(SavedGameState s) {
			// The orb is cast to an int and used as an index into orbsFound, so its value must
			// fall inside that array.
			if ( (mode == OrbRequirementMode.RequireTaken &&  s.orbsFound[(int) orb] )||
				( mode == OrbRequirementMode.RequireNotTaken && !s.orbsFound[(int) orb]))  
				foreach (var l in listeners) 
					if (l !=  null)
						l.OnPushButton();
		});
	}
}
