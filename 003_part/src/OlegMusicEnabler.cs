/*
 * Chooses which target's listeners to notify from the saved Nicolai defeat bit. When the player
 * enters the trigger, each chosen listener gets OnPushButton. Awake gathers the IPBListener
 * components of both targets. Start enables the box collider only once the save has loaded and the
 * list is chosen. Until then, listeners is an empty list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
[RequireComponent(typeof(BoxCollider))]
public class OlegMusicEnabler : MonoBehaviour {
	public GameObject defeatedTarget;
	public GameObject notDefeatedTarget;
	private List<IPBListener> defeatedListeners = new List<IPBListener>();
	private List<IPBListener> notDefeatedListeners = new List<IPBListener>();
    private List<IPBListener> listeners = new List<IPBListener>();

	public void Awake() {
		foreach (var script in defeatedTarget.GetComponents<MonoBehaviour>()) if (script is IPBListener) defeatedListeners.Add(script as IPBListener);
		foreach (var script in notDefeatedTarget.GetComponents<MonoBehaviour>()) if (script is IPBListener) notDefeatedListeners.Add(script as IPBListener);
	}

    public void Start() {
		SavedGame.Load(delegate(SavedGameState s) {
			if ((s.defeatedBosses & Boss.Nicolai) != 0)
				listeners = defeatedListeners;
			else
				listeners = notDefeatedListeners;
			GetComponent<BoxCollider>().enabled = true;
		});
    }

    public void OnTriggerEnter(Collider other) {
    	if (other.GetComponent<Player> ()) foreach (var listener in listeners) listener.OnPushButton();
    }

}
