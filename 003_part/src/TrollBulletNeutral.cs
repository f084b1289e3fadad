/*
 * A bullet kept at a fixed speed along its current direction that grows with each wall hit, spaced
 * at least 0.2 s apart. After more than five hits, or when Explode is called, it freezes and is
 * destroyed 0.4 s later. Touching the player kills them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class TrollBulletNeutral : MonoBehaviour {

	public float speed;
	public float impact;
	private bool ready;
	
						
	public void FixedUpdate () {
		//stops the player from stopping balls		
		Vector3 moveDelta = this.rigidbody.mass * this.rigidbody.velocity;
		Vector3 normalVelocity = this.rigidbody.velocity;
		normalVelocity.Normalize();
		Vector3 newVelocity = normalVelocity * speed;
		// Dividing by the step time and scaling by 0.2 closes a fifth of the speed gap each
		// physics step.
		Vector3 desiredVelocityChange = (newVelocity * this.rigidbody.mass - moveDelta) / Time.fixedDeltaTime;
		Vector3 force = desiredVelocityChange * 0.2F;
		this.rigidbody.AddForce(force);
	}
	
	public IEnumerator OnCollisionEnter(Collision collisionInfo){
		Autotile wall = collisionInfo.gameObject.GetComponent<Autotile>();
		// ready only becomes true in Start and is cleared for 0.2 s after each counted hit.
		if(wall && ready){
			impact +=1;
			if(impact <= 5){
				//use transform.scale for safety
				transform.localScale = transform.localScale + new Vector3(0.7f, 0.7f,0);	
			}
			
			if(impact > 5){
				Impact();
			}
			ready = false;
			yield return new WaitForSeconds(0.2F);
			ready = true;
		}	

		//Kills the player
		Player player = collisionInfo.gameObject.GetComponent<Player>();
		if(player){
			Kill(player);
		}
	}

	public void Kill(Player player){
		player.Die(CauseOfDeath.KillZone);
	}
	
	/// <summary>
	/// Impact and Explode do the same thing and have no once-only flag, so each call starts another
	/// Exploder.
	/// </summary>
	public void Impact(){
		StartCoroutine(Exploder());
	}

	public void Explode(){
		StartCoroutine(Exploder());
	}

	public IEnumerator Exploder(){
		rigidbody.isKinematic = true;
		yield return new WaitForSeconds(0.4f);
		Destroy(this.gameObject);
	}

	public void Start () {
		ready = true;
	}
}
