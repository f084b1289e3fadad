/*
 * Marks the shared Player.player as in a fly zone on the first entry, and unmarks it when the last
 * player escapes.
 */
using System;
using UnityEngine;

[Serializable]
public class FlyArea : BasicPlayerArea {

	public override void OnFirstPlayerEnter () {
		Player player = Player.player;
		if (player) player.inFlyZone = true;
	}

	public override void OnLastPlayerEscaped () {
		Player player = Player.player;
		if (player) player.inFlyZone = false;
	}
}
