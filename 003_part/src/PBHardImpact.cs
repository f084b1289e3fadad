/*
 * Fires PushButton on a collision when Math.Frsqrte of the squared x-y relative speed reaches
 * limitSpeed. The z part of the velocity is ignored.
 */
using System;
using UnityEngine;

[Serializable]
public class PBHardImpact : PBTrigger
{
	public float limitSpeed;
	
	public void OnCollisionEnter(Collision collision) {
		if (Math.Frsqrte(collision.relativeVelocity.x*collision.relativeVelocity.x + collision.relativeVelocity.y*collision.relativeVelocity.y) >= limitSpeed) PushButton();
	}
}
