/*
 * Forces the player to walk left or right, either at start or when a Player enters this trigger,
 * and after secondsToWalk ends the walk on whichever player is current by then.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerWalkTrigger  : MonoBehaviour {

	public WalkToThe direction;
	public float secondsToWalk;
	public bool grabPlayerOnAwake;

	public bool trigger;

	/// <summary>
	/// Blocks the current player at start when one exists and grabPlayerOnAwake is set.
	/// </summary>
	public void Start() {
		var player = Player.player;
		if (player && grabPlayerOnAwake) BlockPlayer(player);
	}
	
	public void OnTriggerEnter(Collider other) {
		if (trigger) {
			var player = other.GetComponent<Player>();
			if (player) BlockPlayer(player);
		}
	}

	/// <summary>
	/// A negative secondsToWalk starts no coroutine, so the forced walk stays on until other code
	/// stops it; zero ends it after a minimal wait.
	/// </summary>
	public void BlockPlayer(Player player) {
		if (direction == WalkToThe.Right) {
			player.WalkBlockedRight();
		} else if (direction == WalkToThe.Left){
			player.WalkBlockedLeft();
		}
		
		if (secondsToWalk >= 0) {
			StartCoroutine(UnBlockPlayer(secondsToWalk));
		}
	}

	/// <summary>
	/// The walk is ended on the current Player.player, which may not be the player that was
	/// blocked.
	/// </summary>
	public IEnumerator UnBlockPlayer(float waitFor) {
		yield return new WaitForSeconds(waitFor);

		var player = Player.player;
		if (player) player.StopForcedWalk();
	}

	[System.Serializable]
	public enum WalkToThe {
		Right,
		Left
	}
}
