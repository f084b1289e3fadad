/*
 * Mutes the shared Player.player's woosh sounds on the first entry, and unmutes them when the last
 * player escapes.
 */
using System;
using UnityEngine;

[Serializable]
public class NoWooshSoundArea : BasicPlayerArea {

	public override void OnFirstPlayerEnter () {
		Player player = Player.player;
		if (player) player.wooshSoundsMuted = true;
	}

	public override void OnLastPlayerEscaped () {
		Player player = Player.player;
		if (player) player.wooshSoundsMuted = false;
	}
}
