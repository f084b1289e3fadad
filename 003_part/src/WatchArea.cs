/*
 * Puts the shared Player.player into watch mode on the first entry, aimed at targetPosition for
 * customDuration or a default of 2 seconds. It takes the player out of watch mode when the last
 * player escapes.
 */
using System;
using UnityEngine;

[Serializable]
public class WatchArea : BasicPlayerArea
{
	public Vector3 targetPosition;
	public bool useCustomDuration;
	public float customDuration;
	
	public bool ignorePlayerAnimations;
	
	public override void OnFirstPlayerEnter () {
		Player player = Player.player;
		
		if (player) {
			player.EnterWatchZone(ignorePlayerAnimations);
			player.watchZoneTarget = targetPosition;
			player.watchZoneDuration = useCustomDuration ? customDuration : 2f;
		}
	}
	
	public override void OnLastPlayerEscaped () {
		Player player = Player.player;
		if (player) player.LeaveWatchZone();
	}
}
