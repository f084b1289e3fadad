/*
 * A small bullet kept at a fixed speed along its current direction. It kills the player on contact
 * and destroys itself liveTime seconds after Start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class TrollBulletSmall : MonoBehaviour {

	public float speed;
	public float liveTime;
						
	public void Start () {
		StartCoroutine(LifeTimer());
	}

	public void FixedUpdate () {
		//stops the player from stopping balls		
		Vector3 moveDelta = this.rigidbody.mass * this.rigidbody.velocity;
		Vector3 normalVelocity = this.rigidbody.velocity;
		normalVelocity.Normalize();
		Vector3 newVelocity = normalVelocity * speed;
		// Dividing by the step time and scaling by 0.2 closes a fifth of the speed gap each
		// physics step. For example, moving at 5 with speed 10, it goes to 6.
		Vector3 desiredVelocityChange = (newVelocity * this.rigidbody.mass - moveDelta) / Time.fixedDeltaTime;
		Vector3 force = desiredVelocityChange * 0.2F;
		this.rigidbody.AddForce(force);
	}
	
	/// <summary>
	/// With no yield, this runs as an ordinary method when called and returns null.
	/// </summary>
	public IEnumerator OnCollisionEnter(Collision collisionInfo){
	
		//Kills the player
		Player player = collisionInfo.gameObject.GetComponent<Player>();
		if(player){
			Kill(player);
		}
		return null;
	}

	public void Kill(Player player){
		player.Die(CauseOfDeath.KillZone);
	}
	public IEnumerator LifeTimer(){
		// The timer starts in Start, so liveTime counts from the first frame the bullet is active.
		yield return new WaitForSeconds(liveTime);
		Destroy(this.gameObject);
	}
}
