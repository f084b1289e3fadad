/*
 * Sets the shared Player.player's climbUpForbidden flag on the first entry and clears it when the
 * last player escapes.
 */
using System;
using UnityEngine;

[Serializable]
public class ClimbUpForbiddenArea : BasicPlayerArea {

	public override void OnFirstPlayerEnter () {
		Player player = Player.player;
		if (player) player.climbUpForbidden = true;
	}

	public override void OnLastPlayerEscaped () {
		Player player = Player.player;
		if (player) player.climbUpForbidden = false;
	}
}
