/*
 * Passes the charge of a charged hand entering this trigger to boss.HeartHit. ChargeHand is
 * checked first, then StaffChargeHand, and other colliders are ignored.
 */
using System;
using UnityEngine;

[Serializable]
public class PharadeusHeart : MonoBehaviour
{
	public Pharadeus boss;
	
	public void  OnTriggerEnter( Collider col  )
	{
		ChargeHand hand = col.GetComponent<ChargeHand>();
		if( hand )
		{
			boss.HeartHit(hand._charge);
		}
		else
		{
			StaffChargeHand staffhand = col.GetComponent<StaffChargeHand>();
			if( staffhand )
			{
				boss.HeartHit(staffhand.charge);
			}
			
		}
		
	}
}
