/*
 * On start, it destroys itself and its glove object if the saved game already records the
 * configured pickup. When the player enters its trigger, it blocks walking in the configured
 * direction and then destroys only itself.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof (BoxCollider))]
public class GlovePedestal : MonoBehaviour
{
	public GameObject glove;
	public PickupThings thing;
	public PedestalWalkDirection walkDirection;
	
	public void Start() {
		SavedGame.Load(delegate (SavedGameState s) {
			if (thing == PickupThings.Glove && s.glove ||
			    thing == PickupThings.Blink && s.blink ||
			    thing == PickupThings.Suit && s.suit ||
			    thing == PickupThings.Staff && s.staff) {
				Object.Destroy(gameObject);
				Object.Destroy(glove);
			}
		});
	}
	
	public void OnTriggerEnter (Collider other)
	{
		Player player = other.GetComponent<Player>();
		if (player) {
			if (walkDirection == PedestalWalkDirection.Right) {
				player.WalkBlockedRight();
			} else {
				player.WalkBlockedLeft();
			}
			Object.Destroy(gameObject);
		}
	}
}
