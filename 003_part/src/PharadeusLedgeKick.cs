/*
 * Makes any Player that enters this trigger let go of the ledge it is holding; other colliders are
 * ignored.
 */
using System;
using UnityEngine;

[Serializable]
public class PharadeusLedgeKick : MonoBehaviour
{
	public Pharadeus boss;
	Player currentPlayer;
	
	public void  OnTriggerEnter( Collider other  )
	{
		Player p = other.gameObject.GetComponent<Player>();
		if( p )
			p.letGoOfLedge();
	}
}
