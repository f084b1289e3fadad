/*
 * Trigger volume that, when a collider carrying a Monster enters, makes that monster take the
 * configured direction; other colliders are ignored.
 */
using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class MonsterForceDirectionTrigger : UnityEngine.MonoBehaviour
{
	
	public MonsterDirection direction;
	
	public MonsterForceDirectionTrigger()
	{
	}
	
	public void OnTriggerEnter(UnityEngine.Collider collider)
	{
		Monster monster = (Monster)collider.GetComponent(typeof(Monster));
		if (monster)
		{
			monster.ForceDirection(direction);
		}
	}
}
