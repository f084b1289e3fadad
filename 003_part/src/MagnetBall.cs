/*
 * Launches this object at startSpeed and, on touching anything with an Attractor, sets that
 * object's charge and destroys itself. A player is charged for playerChargeDuration instead,
 * unless that duration is zero.
 */
using System;
using UnityEngine;

[Serializable]
public class MagnetBall : MonoBehaviour
{
	public Vector3 startSpeed;
	
	public Charge deliverCharge;
	
	public float playerChargeDuration;

	public MagnetBall ()
	{
		deliverCharge = Charge.Neutral;
	}

	public void Awake ()
	{
		rigidbody.velocity = startSpeed;
	}

	public void OnTriggerEnter (Collider collider)
	{
		Attractor attractor = collider.GetComponent<Attractor>();
		if (attractor) {
			Player player = collider.GetComponent<Player>();
			if (player && playerChargeDuration != 0)
				player.SetForceCharge(deliverCharge, playerChargeDuration);
			else
				attractor.SetCharge(deliverCharge);
			UnityEngine.Object.Destroy(gameObject);
		}
		
	}
}
