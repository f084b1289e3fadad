/*
 * Starts the spawner on this object at the first push only. Awake switches the spawner to manual
 * start, and each scene entry re-arms it unless the spawner ignores scene state.
 */
using System;
using UnityEngine;

[Serializable]
public class PBSpawnerStarter : MonoBehaviour, IPBListener, ISceneBehaviour
{
	private Spawner spawner;
	private bool spent = false;
	
	public void Awake() {
		spawner = GetComponent<Spawner>();
		spawner.manualStart = true;
	}

	public void OnPushButton() {
		if (!spent) {
			spent = true;
			spawner.SpawnerStart();
		}
	}

	public void OnSceneInit() {
	}

	public void OnSceneEnter () {
		if (!spawner.ignoreSceneState)
			spent = false;
	}

	public void OnSceneExit () {
	}
}
