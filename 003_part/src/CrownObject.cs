/*
 * When the player touches this trigger facing the way its x position relative to otherCrownObject
 * requires, it becomes the static crown, passes its grandparent object to the player and notifies
 * the boss fight manager.
 */
using UnityEngine;

[System.Serializable]
public class CrownObject : MonoBehaviour
{
	[System.NonSerialized]
	protected static CrownObject crown;
	public Transform otherCrownObject;
	
	public void OnTriggerStay(Collider collider)
	{
		Player player = collider.GetComponent<Player>();
		if (player)
		{
			if (player._turnedLeft() == (transform.position.x > otherCrownObject.transform.position.x))
			{
				CrownObject.crown = this;
				player.PickUpCrown(transform.parent.parent.gameObject);
				KingBossFightManager.manager.CrownPickedUp();
			}
		}
	}
}
