/*
 * Joins several BasicPlayerArea children into one logical area. Children report each enter and
 * exit. The compound fires its first-enter hook once, and fires last-escaped or last-dead only
 * when no child still holds a player. Travelers are counted once across children and removed only
 * when no child holds them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public abstract class PlayerAreaCompound : PlayerArea {

	public BasicPlayerArea[] childAreas = new BasicPlayerArea[0];

	private bool hasPlayers;
	private List<Traveler> travelers = new List<Traveler>();
	
	public override void OnFirstPlayerEnter() {}
	
	public override void OnLastPlayerDead() {}
	
	public override void OnLastPlayerEscaped() {}
	
	public override void OnTravelerEnter(Traveler t) {}

	/// <summary>
	/// Adds each BasicPlayerArea on this object or its children that isn't listed yet, keeping the
	/// inspector-set ones first.
	/// </summary>
	public virtual void Awake () {
		List<BasicPlayerArea> areas = new List<BasicPlayerArea>();
		
		foreach (BasicPlayerArea area in GetComponentsInChildren<BasicPlayerArea>()) {
			if (!childAreas.Contains(area)) areas.Add(area);
		}
		
		childAreas = childAreas.Concat(areas).ToArray();
	}
	
	/// <summary>
	/// Runs after Awake, so it overrides any compound a child picked from its parent there.
	/// </summary>
	public void Start () {
		foreach (BasicPlayerArea area in childAreas) {
			area.areaCompound = this;
		}
	}
	
	public bool NoPlayers () {
		foreach (BasicPlayerArea area in childAreas) {
			if (area.players.Count != 0) return false;
		}
		
		return true;
	}
	
	public bool TravelerNotInChildAreas (Traveler t) {
		foreach (BasicPlayerArea area in childAreas) {
			if (area.travelers.Contains(t)) return false;
		}
		
		return true;
	}
	
	public void OnChildPlayerEnter (Player player) {
		if (!hasPlayers) {
			OnFirstPlayerEnter();
			hasPlayers = true;
		}
	}

	/// <summary>
	/// hasPlayers is cleared together with the hook, so a later entry fires first-enter again.
	/// </summary>
	public void OnChildPlayerEscaped (Player player) {
		if (NoPlayers()) {
			OnLastPlayerEscaped();
			hasPlayers = false;
		}
	}
	
	public void OnChildPlayerDead (Player player) {
		if (NoPlayers()) {
			OnLastPlayerDead();
			hasPlayers = false;
		}
	}
	
	public void OnChildTravelerEnter (Traveler t) {
		if (!travelers.Contains(t)) {
			travelers.Add(t);
			OnTravelerEnter(t);
		}
	}
	
	public void OnChildTravelerExit (Traveler t) {
		if (TravelerNotInChildAreas(t)) {
			travelers.Remove(t);
		}
	}
}
