/*
 * Ends any KingEnergyAttack that enters this trigger. Other colliders are ignored.
 */
using UnityEngine;

[System.Serializable]
public class KingEnergyAttackLimit : MonoBehaviour
{
	public void OnTriggerEnter (Collider col)
	{
		KingEnergyAttack locE = col.GetComponent<KingEnergyAttack>();
		if (locE)
		{
			locE.DestroySelfAfterEnd();
		}
	}
}
