/*
 * Trigger box on a child of the player; any Ledge it enters is passed to the parent Player's
 * ledgeLand.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof (BoxCollider))]
public class GrabHand : MonoBehaviour {
	Player player;
	
	public void Awake () {
		collider.isTrigger = true;
		
		// We need a trigger requirement so that this can interact.
		if (!GetComponent<Rigidbody>()) {
			// Kinematic and gravity-free, so physics never moves the hand.
			Rigidbody rigidbody = gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody;
			rigidbody.useGravity = false;
			rigidbody.isKinematic = true;
		}
	
		if (!player) player = transform.parent.GetComponent<Player>();
	}
	public void OnTriggerEnter (Collider collider)
	{
		Ledge ledge = collider.GetComponent<Ledge>();
		if (ledge) player.ledgeLand(ledge);
	}
}
