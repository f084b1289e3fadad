/*
 * Tracks which players and travelers are inside a box area. A trigger entry adds them, and polling
 * coroutines drop those that are destroyed or whose vertices no longer intersect the box; the
 * coroutines run every 0.1 seconds while the list is non-empty. Subclasses react through the
 * first-enter, last-escaped, last-dead and traveler-enter hooks, which are empty here. When a
 * compound is set, each enter and exit is also reported to it, so several boxes can act as one
 * area.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BasicPlayerArea : PlayerArea {

	public List<Player> players = new List<Player>();
	public List<Traveler> travelers = new List<Traveler>();

	PlayerAreaCompound _areaCompound;
	
	/// <summary>
	/// Set by the matching coroutine while it loops and cleared when its list empties; checked
	/// before starting another poll.
	/// </summary>
	bool runningPlayerCheck;
	bool runningTravelerCheck;
	
	Vector2[] _localAreaVertices;
	/// <summary>
	/// Box corners in local space, computed on first use and cached, so later scale or collider
	/// changes are not picked up.
	/// </summary>
	public Vector2[] localAreaVertices {
		get {
			if (_localAreaVertices == null) _localAreaVertices = MathOfPlanes.GetVertsFromBox(this);
			return _localAreaVertices;
		}
	}
	
	
	public override void OnFirstPlayerEnter () {}
	public override void OnLastPlayerDead () {}
	public override void OnLastPlayerEscaped () {}
	public override void OnTravelerEnter (Traveler t) {}
	
	
	public PlayerAreaCompound areaCompound {
		get { return _areaCompound; }
		set { _areaCompound = value; }
	}
	
	/// <summary>
	/// Clears both lists and both flags so the next entry starts polling again, and tells the
	/// compound that the players and travelers have left.
	/// </summary>
	public bool OnDisable () {
		List<Player> leftPlayers = new List<Player>(players);
		List<Traveler> leftTravelers = new List<Traveler>(travelers);
		players.Clear();
		travelers.Clear();
		
		runningPlayerCheck = false;
		runningTravelerCheck = false;
		
		if (_areaCompound) {
			// Told once, after the lists are cleared, so the compound no longer counts this area.
			if (leftPlayers.Count > 0) _areaCompound.OnChildPlayerEscaped(leftPlayers[0]);
			foreach (Traveler traveler in leftTravelers) _areaCompound.OnChildTravelerExit(traveler);
		}
		
		return false;
	}
	
	public virtual void Awake () {
		// With no compound assigned, the parent's one is used, if there is a parent.
		if (!_areaCompound && transform.parent) _areaCompound = transform.parent.GetComponent<PlayerAreaCompound>();
	}
	
	/// <summary>
	/// The index advances only when the player stays, because RemoveAt shifts the next entry into
	/// slot i. A destroyed player counts as dead; one whose transformed verts miss the box counts
	/// as escaped.
	/// </summary>
	public IEnumerator CheckPlayers () {
	
		runningPlayerCheck = true;
		
		while (runningPlayerCheck) {
			for (int i=0; i<players.Count; ) {
				bool escaped = false;
				bool dead = false;
				
				Player player = players[i];
				
				// Unity's overloaded bool makes a destroyed Player test false here.
				if (!player) {
					dead = true;
				} else if (!MathOfIntersection.HasIntersection(localAreaVertices, OtherToLocal.Transformed(
					player.transform,
					transform,
					player.verts
				))) {
					escaped = true;
				}
				
				if (dead || escaped) {
				
					players.RemoveAt(i);
					
					// Only the removal that empties the list fires a last-player hook, chosen by
					// that last player alone. Example: with two players, one escapes and nothing
					// fires; when the other then dies, OnLastPlayerDead fires.
					if (players.Count == 0) {
					
						if (dead) {
							OnLastPlayerDead();
						} else {
							OnLastPlayerEscaped();
						}
						
						runningPlayerCheck = false;
					}
					
					// The compound is told after the removal, so its NoPlayers check already
					// excludes this player.
					if (_areaCompound) if (dead) _areaCompound.OnChildPlayerDead(player);
						else _areaCompound.OnChildPlayerEscaped(player);
				
				} else {
					i++;
				}
			}
			
			// Skipped once the list is empty, so the coroutine ends at once instead of waiting
			// another 0.1 seconds.
			if (runningPlayerCheck) yield return new WaitForSeconds(0.1f);
		}
	}
	
	/// <summary>
	/// Uses the same polling as CheckPlayers, but has no last-traveler hook; each removal is only
	/// reported to the compound.
	/// </summary>
	public IEnumerator CheckTravelers () {
	
		runningTravelerCheck = true;
		
		while (runningTravelerCheck) {
			for (int i=0; i<travelers.Count; ) {
				bool escaped = false;
				bool dead = false;
				
				if (!travelers[i]) {
					dead = true;
				} else if (!MathOfIntersection.HasIntersection(localAreaVertices, OtherToLocal.Transformed(
					travelers[i].transform,
					transform,
					travelers[i].verts
				))) {
					escaped = true;
				}
				
				if (dead || escaped) {
				
					// Read before RemoveAt, which would otherwise shift another traveler into
					// index i.
					Traveler traveler = travelers[i];
					travelers.RemoveAt(i);
					if (_areaCompound) _areaCompound.OnChildTravelerExit(traveler);
					
					if (travelers.Count == 0) {
						runningTravelerCheck = false;
					}
				
				} else {
					i++;
				}
			}
			
			if (runningTravelerCheck) yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// One collider can carry both a Player and a Traveler, and each is handled separately.
	/// Contains keeps a repeated trigger entry from adding a duplicate.
	/// </summary>
	public void OnTriggerEnter (Collider collider) {
		Player player = collider.GetComponent<Player>();
		
		if (player && !players.Contains(player)) {
		
			int oldCount = players.Count;
		
			players.Add(player);
			
			if (oldCount == 0) OnFirstPlayerEnter(); // if area was empty, first player enter
			
			if (_areaCompound) _areaCompound.OnChildPlayerEnter(player);
			
			// start the constant player check (stopped when all players dead/escaped)
			if (!runningPlayerCheck) StartCoroutine(CheckPlayers());
		}
		
		Traveler traveler = collider.GetComponent<Traveler>();
		
		if (traveler && !travelers.Contains(traveler)) {
			travelers.Add(traveler);
			
			OnTravelerEnter(traveler);
			
			if (_areaCompound) _areaCompound.OnChildTravelerEnter(traveler);
			
			// start the constant traveler check (stopped when all travelers dead/escaped)
			if (!runningTravelerCheck) StartCoroutine(CheckTravelers());
		}
	}
	
	/// <summary>
	/// Outlines the box in grey from its world-space corners, then fills a faint cube sized by the
	/// BoxCollider, or by scale alone when there is none; the cube is flat in z.
	/// </summary>
	public virtual void OnDrawGizmos () {
		Vector2[] v = MathOfPlanes.GetVertsFromBox(this);
		
		for (int i = 0; i < v.Length; i++) {
			v[i] = transform.TransformPoint(v[i]);
		}
		
		Gizmos.color = Color.grey;
		Gizmos.DrawLine(v[0], v[1]);
		Gizmos.DrawLine(v[1], v[2]);
		Gizmos.DrawLine(v[2], v[3]);
		Gizmos.DrawLine(v[3], v[0]);
		
		Gizmos.color = new Color(0.5f, 0.5f, 0.5f, 0.2f);
		
		BoxCollider col = GetComponent<BoxCollider>();
		
		if (col) Gizmos.DrawCube(transform.TransformPoint(col.center),
			new Vector3(transform.lossyScale.x * col.size.x, transform.lossyScale.y * col.size.y, 0)); else
			Gizmos.DrawCube(transform.position,
				new Vector3(transform.lossyScale.x, transform.lossyScale.y, 0));
	}
}
