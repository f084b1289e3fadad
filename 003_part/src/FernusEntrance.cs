using System;
using UnityEngine;

/// <summary>
/// The way into Fernus's furnace: the first player to enter starts him. It stays entered until
/// Fernus clears it after killing the player; Fernus disables it once he is defeated.
/// </summary>
[Serializable]
public class FernusEntrance : MonoBehaviour
{
	public Fernus fernus;
	public bool entered;

	public void OnTriggerEnter(Collider col)
	{
		// Trigger messages reach a disabled behaviour too.
		if (!enabled || entered)
			return;
		if (col.GetComponent<Player>())
		{
			entered = true;
			fernus.FernusBegin();
		}
	}
}
