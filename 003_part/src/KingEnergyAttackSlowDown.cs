/*
 * Makes any KingEnergyAttack entering this trigger start braking. Other colliders are ignored.
 */
using UnityEngine;

[System.Serializable]
public class KingEnergyAttackSlowDown : MonoBehaviour
{
	public void OnTriggerEnter (Collider col)
	{
		KingEnergyAttack locE = col.GetComponent<KingEnergyAttack>();
		if (locE)
		{
			locE.SlowDown();
		}
	}
}
