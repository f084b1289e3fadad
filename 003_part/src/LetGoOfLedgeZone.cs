/*
 * Makes a player who is hanging from a ledge let go on entering this trigger.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(BoxCollider))]
public class LetGoOfLedgeZone : MonoBehaviour
{

	public void OnTriggerEnter(Collider other) {
		Player p = other.gameObject.GetComponent<Player>();
		if (p && p.IsLedgeHanging())
			p.letGoOfLedge();
	}
}
