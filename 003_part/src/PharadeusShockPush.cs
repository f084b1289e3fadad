/*
 * Pushes a Player that enters this trigger, if it can be pushed, with an acceleration of (world up
 * + 2 × this object's up) × currentStrength; unrotated, that is 9000 straight up.
 */
using System;
using UnityEngine;

[Serializable]
public class PharadeusShockPush : MonoBehaviour
{
	public float currentStrength;
	
	public PharadeusShockPush()
	{
		currentStrength = 3000.00f;
	}
	
	public void  OnTriggerEnter( Collider other  )
	{
		Player p = other.gameObject.GetComponent<Player>();
		if( p && p.CanGetPushed() )
		{
			var dir = this.transform.TransformDirection(Vector3.up);
			p.gameObject.rigidbody.AddForce((Vector3.up + 2.00f*dir) * currentStrength, UnityEngine.ForceMode.Acceleration);
		}
	}
}
