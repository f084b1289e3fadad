/*
 * Remembers the last Player to enter its box trigger and, once one has, logs a fixed message every
 * frame.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof(BoxCollider))]
public class DebugJump : MonoBehaviour {
	public Light thisLight;
	
	Player currentPlayer;
	
	public void Start (){
	
	}
	
	public void Update (){
		if(currentPlayer)
			Debug.Log("holdingJumpButtonAfterJump is private");
	}
	
	public void OnTriggerEnter (Collider collider){
		var newPlayer = (collider.GetComponent(typeof(Player)) as Player);
		if(newPlayer)
			currentPlayer = newPlayer;
	}
}
