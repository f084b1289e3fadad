/*
 * Ties levers to neighbour scenes: operating a lever loads each of its scenes that has no root
 * object of that name yet, signalling the lever before and after, and destroys loaded scenes that
 * belong only to other levers while rewinding those levers.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable()]
public class SceneNeighbourLeverEntry {
	public string scene;
	public SceneNeighbourLever lever;
}
[Serializable()]
public class SceneNeighbourController : MonoBehaviour {
	public SceneNeighbourLeverEntry[] leverEntries;
	
	public void Operate(SceneNeighbourLever lever) { StartCoroutine(OperateRoutine(lever)); }
	public IEnumerator OperateRoutine(SceneNeighbourLever lever)
	{
		// Collected first so a scene shared with the operated lever is never destroyed.
		var scenes = new List<string>();
		for (int i=0; i < leverEntries.Length; i++ )
			if (leverEntries[i].lever == lever)
				scenes.Add(leverEntries[i].scene);
		foreach (SceneNeighbourLeverEntry entry in leverEntries) {
			if (entry.lever == lever) {
				entry.lever.Loading();
				if (!GameObject.Find("/"+entry.scene))
					yield return StartCoroutine(SceneLoader.LoadManually(entry.scene));
				entry.lever.Ready();
			}
			else if (!scenes.Contains(entry.scene)) {
				foreach (Scene sc in Scene.allScenes) {
					if (sc.gameObject.name == entry.scene) {
						entry.lever.StartCoroutine(entry.lever.Rewind());
						UnityEngine.Object.Destroy(sc.gameObject);
					}
				}
			}
		}
	}
}
