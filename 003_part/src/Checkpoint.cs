/*
 * Respawn point for the player. In play mode Awake locates this checkpoint in the root Scene's
 * checkpoint list, and entering the trigger reports that scene name and index to the player.
 * NewTarget spawns a new copy of target after a delay, with saved abilities and time scale
 * restored; in the editor Awake fills target from GameConfig.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[Serializable]
public class Checkpoint : MonoBehaviour {
	public Player target;
	
	/// <summary>
	/// Computed on the first read of localAreaVertices and then kept.
	/// </summary>
	Vector2[] _localAreaVertices;
	
	public Vector2[] localAreaVertices {
		get {
			if (_localAreaVertices == null) _localAreaVertices = MathOfPlanes.GetVertsFromBox(this);
			return _localAreaVertices;
		}
	}
	
	BoxCollider box;
	string scene;
	int index;
	bool contained;

	public void NewTarget() {
		StartCoroutine(RespawnTarget());
	}
	
	/// <summary>
	/// Waits 1.5 seconds and resets navigation nodes and event responders before spawning. With a
	/// BoxCollider, the spawn point drops by half the box's scaled height and rises by half the
	/// player's collider height: scale y 2, box height 1 and player height 1 put it 0.5 below the
	/// checkpoint's position.
	/// </summary>
	IEnumerator RespawnTarget() {
		yield return new WaitForSeconds(1.5F);
		
		MonsterNavigationNode.Reset();
		GameEventResponder.PlayerReset();
		
		Player newPlayer;
		if (box) {
			var playerCollider = target.GetComponent<BoxCollider>();
			var spawnPosition = transform.position - Vector3.Scale(transform.localScale, new Vector3(0, box.size.y*0.5F, 0)) + new Vector3(0, playerCollider.size.y*0.5F, 0);
			var newObject = (Player)Instantiate(target, spawnPosition, Quaternion.identity);
			newPlayer = newObject.GetComponent<Player>();
		} else {
			var newObject = (Player)Instantiate(target, transform.position, Quaternion.identity);
			newPlayer = newObject.GetComponent<Player>();
		}
		
		newPlayer.ignoreKillZones = Application.isEditor && TestCenterConfig.config.invincible;

		SavedGame.Load((s) => {
			Time.timeScale = s.timeMultiplier;
			newPlayer.haveGlove = s.glove;
			newPlayer.haveBlink = s.blink;
			newPlayer.haveSuit = s.suit;
			newPlayer.haveStaff = s.staff;
			newPlayer.RestartIdleAnimation();
		});
		
		CameraController.Spawn(0.5F);
	}
	
	public void OnTriggerEnter(Collider collider) {
		var p = collider.GetComponent<Player>();
		if (p) CheckCheckpoint(p);
	}
	
	public void OnPlayerForceEnter(Player p) {
		CheckCheckpoint(p);
	}
	
	/// <summary>
	/// The else belongs to the inner if, so a null player does nothing and a player at an unlisted
	/// checkpoint gets only the error log.
	/// </summary>
	public void CheckCheckpoint(Player p) {
		if (p) if (contained) p.OnEnterCheckpoint(this, scene, index);
		else Debug.LogError("Orphan checkpoint won't work with saving!");
	}
	
	public void Awake() {
		if (Application.isPlaying) {
			box = GetComponent<BoxCollider>();
			// need to find a scene here, just traverse up the hierarchy
			Transform last = transform;
			while (last.parent) last = last.parent;
			Scene sceneComponent = last.GetComponent<Scene>();
			
			if (sceneComponent) {
				scene = sceneComponent.gameObject.name;
				// contained turns true only if this checkpoint appears in the root Scene's
				// checkpoints and that scene object's name is not empty; index keeps its position
				// in that list.
				foreach (object[] tuple in Boo.Lang.Builtins.enumerate(sceneComponent.checkpoints)) {
					var index = tuple[0];
					var checkpoint = tuple[1];
					if (checkpoint == (object)this) {
						this.index = (int)index;
						if (!string.IsNullOrEmpty(scene))
							contained = true;
					}
				}
			}
		} else target = GameConfig.config.player;
	}
	
	public string GetSceneName() {
		return scene;
	}
	
	/// <summary>
	/// Transforms the twelve unit-square points into world space and draws one small triangle at
	/// each corner of the checkpoint's box.
	/// </summary>
	public void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "Checkpoint.png", true);
		
		var verts = new Vector3[] {
			new Vector3(-0.5f,  0.5f), new Vector3(-0.25f,  0.5f), new Vector3(-0.5f,  0.25f),  //top left
			new Vector3( 0.25f, 0.5f), new Vector3( 0.5f,   0.5f), new Vector3( 0.5f,  0.25f),  //top right
			new Vector3( 0.5f, -0.25f),new Vector3( 0.5f,  -0.5f), new Vector3( 0.25f, -0.5f),  //bottom right
			new Vector3(-0.25f,-0.5f), new Vector3(-0.5f,  -0.5f), new Vector3(-0.5f,  -0.25f), //bottom left
		};
		foreach (object[] tuple in Boo.Lang.Builtins.enumerate(verts)) {
			var index = tuple[0];
			var point = tuple[1];
			verts[(int)index] = transform.TransformPoint(verts[(int)index]);
		}
		Gizmos.color = Color.white;
		Gizmos.DrawLine(verts[0], verts[1]);
		Gizmos.DrawLine(verts[1], verts[2]);
		Gizmos.DrawLine(verts[2], verts[0]);
		
		Gizmos.DrawLine(verts[3], verts[4]);
		Gizmos.DrawLine(verts[4], verts[5]);
		Gizmos.DrawLine(verts[5], verts[3]);
		
		Gizmos.DrawLine(verts[6], verts[7]);
		Gizmos.DrawLine(verts[7], verts[8]);
		Gizmos.DrawLine(verts[8], verts[6]);
		
		Gizmos.DrawLine(verts[9], verts[10]);
		Gizmos.DrawLine(verts[10], verts[11]);
		Gizmos.DrawLine(verts[11], verts[9]);
	}
}
