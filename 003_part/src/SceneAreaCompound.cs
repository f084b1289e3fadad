/*
 * Does the same scene switching as SceneArea, but driven by the compound's child areas, so the
 * scene stays on while a player is in any of them. Its gizmo is only the scene icon.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneAreaCompound : PlayerAreaCompound
{
	private Scene scene;
	
	public override void Awake () {
		base.Awake();
		scene = transform.parent.GetComponent<Scene>();
		if (!scene) scene = transform.parent.parent.GetComponent<Scene>();
	}
	
	public override void OnFirstPlayerEnter () {
		scene.TurnOn();
		
		foreach (string neighbor in scene.neighbouringNearbyScenes) {
			if (!GameObject.Find("/" + neighbor)) {
				SceneLoader.Load(neighbor);
			}
		}
	}
	
	public override void OnLastPlayerEscaped () {
		scene.TurnOff(false);
	}

	public override void OnLastPlayerDead () {
		scene.TurnOff(true);
	}
	
	public override void OnTravelerEnter (Traveler t) {
		if (!scene.metaScene) t.transform.parent = scene.transform;
	}
	
	public void OnDrawGizmos () {
		Gizmos.DrawIcon(transform.position, "Scene.png", true);
	}
}
