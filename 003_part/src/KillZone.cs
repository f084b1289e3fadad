/*
 * A box-shaped lethal area that kills matching components entering its trigger. It also kills the
 * player when OnPlayerEnter finds the player's vertices overlapping the box. For sound it keeps a
 * looping emitter child, which Update moves to the point of the box nearest the player. The
 * emitter is switched on only while the player is within 20 units, and the loop restarts each time
 * it is switched on. A coroutine refreshes the emitter's priority every 0.2 seconds, and one-shot
 * kill sounds are also placed at the nearest point through GetAudioSource.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;
using System.Collections.Generic;
using System;
using System.Linq;

[System.Serializable]
public class KillZone : Lethal {		
	private Vector2[] _localAreaVertices;
	public Vector2[] localAreaVertices {
		get {
			// Computed from the box on first use and then cached, so later changes to the box are
			// not picked up.
			if(_localAreaVertices == null) _localAreaVertices = MathOfPlanes.GetVertsFromBox(this);
			return _localAreaVertices;
		}
	}
	private Transform localTransform;

	private AudioSource emitterSoundSource;
	private Transform emitterSoundTransform;
	private bool playerNearby = false;
		
	// Unity Methods
	
	public override void Awake() {
		base.Awake();
		// base.Awake runs first, so the sound config and resolved types exist before the emitter
		// is built.
		audioSources.createGameObjects = true;
		localTransform = transform;
		if(usesAudioSources) {
			GameObject emitterObject = new GameObject("emitterSource", typeof(AudioSource));
			emitterSoundTransform = emitterObject.transform;
			emitterSoundTransform.parent = localTransform;
			if(Player.player) UpdateEmitterPosition();
			emitterSoundSource = emitterObject.GetComponent<AudioSource>();
			emitterSoundSource.rolloffMode = AudioRolloffMode.Linear;
			emitterSoundSource.minDistance = 1;
			emitterSoundSource.maxDistance = 12;
			// The emitter starts inactive; Update activates it when the player first comes near.
			emitterObject.SetActive(false);
		}
	}
	
	public void StartLoopSound() {
		if(sound == LethalSound.Electricity) { // hard coded eletrifying
			AudioSource s = emitterSoundSource;
			s.loop = true;
			SoundConfig.play(s, localSoundConfig.electricArc, SoundPriority.Loop(emitterSoundSource.transform.position));
		}
		else {
			AudioSource s = emitterSoundSource;
			s.loop = true;
			SoundConfig.play(s, localSoundConfig.lava, SoundPriority.Loop(emitterSoundSource.transform.position));
		}
	}
	
	
	
	public void UpdateEmitterPosition() {
		emitterSoundTransform.localPosition = NearbyPlayerPosition();
	}
	
	public bool PlayerAtNearbyDistance() {
		// A squared distance below 400 means the player is less than 20 units away.
		return (Player.player.transform.position - emitterSoundTransform.position).sqrMagnitude < 400;
	}
	
	public override AudioSource GetAudioSource() {
		AudioSource source = audioSources.GetIdle();
		source.transform.localPosition = NearbyPlayerPosition();
		return source;
	}
	
	public Vector3 NearbyPlayerPosition() {
		Vector3 nearestPlayerPoint;
		if(Player.player) {
			Vector3 localPlayerPosition = localTransform.InverseTransformPoint(Player.position);
			// Clamps the player's local position into the rectangle that has vertex 0 as its
			// minimum and vertex 2 as its maximum. With vertices (-0.5,-0.5) and (0.5,0.5) and the
			// player at (2, 0.1), the result is (0.5, 0.1, 0).
			float cappedX = Mathf.Min(localAreaVertices[2].x, localPlayerPosition.x);
			float cappedY = Mathf.Min(localAreaVertices[2].y, localPlayerPosition.y);
			float clampedX = Mathf.Max(localAreaVertices[0].x, cappedX);
			float clampedY = Mathf.Max(localAreaVertices[0].y, cappedY);
			nearestPlayerPoint = new Vector3(clampedX, clampedY, 0f);
		} else nearestPlayerPoint = Vector3.zero;
		return nearestPlayerPoint;
	}
	
	public void Start() {
		if (usesAudioSources) StartCoroutine(MaintainPriorities());
	}
	
	// invoked every 0.2 seconds
	public IEnumerator MaintainPriorities() {
		for(;;) {
			emitterSoundSource.priority = SoundPriority.Loop(emitterSoundTransform.position);
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	public void Update() {
		if(usesAudioSources && Player.player) {
			UpdateEmitterPosition();
			
			bool playerWasNearby = playerNearby;
			playerNearby = PlayerAtNearbyDistance();
			
			// Acting only on a change avoids restarting the loop every frame while the player
			// stays near.
			if(playerWasNearby != playerNearby) {
				if(playerNearby) {
					emitterSoundSource.gameObject.SetActive(true);
					StartLoopSound();
				} else emitterSoundSource.gameObject.SetActive(false);
			}
				
		}
	}
	
	public void OnDisable() {
		if(emitterSoundSource) emitterSoundSource.enabled = false;
	}
	
	public void OnEnable() {
		if(emitterSoundSource) emitterSoundSource.enabled = true;
	}
	
	public void OnTriggerEnter(Collider other) {
		foreach(System.Type t in _triggingTypes) {		
	
			Component toBeDestroyed = other.GetComponent(t);
			if(toBeDestroyed) Kill(toBeDestroyed);
		}
	}

	// killzoneMethods
	public bool KillsPlayer() {
		return _triggingTypes.Contains(typeof(Player));
	}
	
	public void OnPlayerEnter(Player player) {
		// The player's vertices are carried into this zone's local space, so both shapes share the
		// frame of localAreaVertices.
		if(MathOfIntersection.HasIntersection(localAreaVertices, OtherToLocal.Transformed(player.transform, this.transform, player.verts))) Kill(player);
	}
	
	public void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "Killzone.png", true);
	}
		
}
