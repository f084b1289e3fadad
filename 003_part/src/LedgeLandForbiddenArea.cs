/*
 * Turns ledge landing off for each player entering this trigger area, and back on when that player
 * escapes.
 */
using System;
using UnityEngine;

[Serializable]
public class LedgeLandForbiddenArea : BasicGenericTriggerArea<Player> {

	public override void OnEnter(Player p) {
		p.SetLedgeLandForbidden(true);
	}
	
	public override void OnEscape(Player p) {
		p.SetLedgeLandForbidden(false);
	}
}
