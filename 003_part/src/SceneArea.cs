/*
 * Ties a box area to the Scene on its parent or grandparent. The first player entering turns the
 * scene on and loads each listed neighbour not found as a root object. The last player leaving
 * turns it off, passing true when that player died. Travelers entering are reparented under the
 * scene unless it is a meta scene.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneArea : BasicPlayerArea
{
	private Scene scene;
	
	public override void Awake () {
		base.Awake();
		scene = transform.parent.GetComponent<Scene>();
		// Looks one level further up when the parent has no Scene.
		if (!scene) scene = transform.parent.parent.GetComponent<Scene>();
	}
	
	public override void OnFirstPlayerEnter () {
		scene.TurnOn();
		
		foreach (string neighbor in scene.neighbouringNearbyScenes) {
			// The leading slash limits Find to root objects, so a neighbour already present under
			// its own name is not loaded again.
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
	
	/// <summary>
	/// Draws the scene icon plus the same outline and fill as the base class, in red.
	/// </summary>
	public override void OnDrawGizmos () {
		Gizmos.DrawIcon(transform.position, "Scene.png", true);
		
		Vector2[] v = MathOfPlanes.GetVertsFromBox(this);
		
		for (int i = 0; i < v.Length; i++) {
			v[i] = transform.TransformPoint(v[i]);
		}
		
		Gizmos.color = Color.red;
		Gizmos.DrawLine(v[0], v[1]);
		Gizmos.DrawLine(v[1], v[2]);
		Gizmos.DrawLine(v[2], v[3]);
		Gizmos.DrawLine(v[3], v[0]);
		
		Gizmos.color = new Color(1, 0, 0, 0.1f);
		
		BoxCollider col = GetComponent<BoxCollider>();
		
		if (col) Gizmos.DrawCube(transform.TransformPoint(col.center),
			new Vector3(transform.lossyScale.x * col.size.x, transform.lossyScale.y * col.size.y, 0)); else
			Gizmos.DrawCube(transform.position,
				new Vector3(transform.lossyScale.x, transform.lossyScale.y, 0));
	}
}
