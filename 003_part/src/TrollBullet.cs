/*
 * A bouncing bullet kept at a fixed speed along its current direction. Each wall hit, spaced at
 * least 0.2 s apart, makes it larger, heavier and more magnetic. Past five hits it explodes, and
 * touching the player kills them. Every contact spawns a spark turned to the contact normal.
 * Exploding is guarded so it runs once, and Impact also removes the shot from its Nikolas.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class TrollBullet : MonoBehaviour {

	public GameObject sparkPrefab;
	public GameObject deathAnim;
	public float speed;
	public float impact;
	public Nikolas nikolas;
	private bool ready;
	private bool exploding;
							
	public void Start () {
		ready = true;
	}

	public void FixedUpdate () {
		//stops the player from stopping balls		
		Vector3 moveDelta = this.rigidbody.mass * this.rigidbody.velocity;
		Vector3 normalVelocity = this.rigidbody.velocity;
		normalVelocity.Normalize();
		Vector3 newVelocity = normalVelocity * speed;
		// Dividing by the step time and scaling by 0.2 closes a fifth of the speed gap each
		// physics step. For example, moving at 5 with speed 10, it goes to 6 and then 6.8. A
		// bullet at rest gets no push.
		Vector3 desiredVelocityChange = (newVelocity * this.rigidbody.mass - moveDelta) / Time.fixedDeltaTime;
		Vector3 force = desiredVelocityChange * 0.2F;
		this.rigidbody.AddForce(force);
	}
	
	public IEnumerator OnCollisionEnter(Collision collisionInfo){
		if(collisionInfo.contacts.Length >0){

			//rotate the spark to match the contact normal
			Vector3 rawNormal = new Vector3(collisionInfo.contacts[0].normal.x, collisionInfo.contacts[0].normal.y, 0);
			// The angle from up runs from 0 to 180 and is negated when the normal leans toward +x.
			// A normal of (1,0) gives -90, and (-1,0) gives 90.
			float newRotation = Vector3.Angle(new Vector3(0, 1, 0), rawNormal);
			
			if(Vector3.Angle(new Vector3(1, 0, 0), rawNormal) < 90){
				newRotation *=-1;
			}
			
			//instantiate the spark
			GameObject newSpark = (GameObject)GameObject.Instantiate(sparkPrefab, collisionInfo.contacts[0].point, new Quaternion());
			Vector3 sparkAngles = newSpark.transform.eulerAngles;
			sparkAngles.z = newRotation;
			newSpark.transform.eulerAngles = sparkAngles;
		}
		
		Autotile wall = collisionInfo.gameObject.GetComponent<Autotile>();
		if(wall && ready){
			impact +=1;
			// Starting from impact 0, hits one to five each add 0.7 to the x and y scale, and the
			// sixth explodes.
			if(impact <= 5){
				//use transform.scale for safety
				transform.localScale = transform.localScale + new Vector3(0.7F, 0.7F,0);	
				// This needs an Attractor on the same object, because the lookup result is used
				// directly.
				Magnetism(transform.GetComponent<Attractor>());
				this.rigidbody.mass = this.rigidbody.mass + 0.01F;
			}
			
			if(impact > 5){
				Impact();
			}
			// The 0.2 s wait ignores repeat wall contacts in quick succession.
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
	
	public void Magnetism(Attractor magnetism){
		magnetism.strength = magnetism.strength + 1;
	}
	
	public void Impact(){
		// exploding ensures Exploder starts only once, whichever of Impact or Explode comes first.
		if(!exploding){
			if(nikolas){
				nikolas.RemoveShot(this);
			}
			
			StartCoroutine(Exploder());
			exploding = true;
		}
	}

	public void Explode(){
		if(!exploding){
			StartCoroutine(Exploder());
			exploding = true;
		}
		
	}

	public IEnumerator Exploder(){
		// Making the body kinematic freezes the bullet for the 0.1 s before it is replaced.
		rigidbody.isKinematic = true;
		yield return new WaitForSeconds(0.1F);
		GameObject deathA = (GameObject)GameObject.Instantiate(deathAnim, transform.position, transform.rotation);
		// The effect grows with the number of hits. At impact 6, it is scaled to 4.2 on each axis.
		deathA.transform.localScale = new Vector3(impact*0.7F, impact*0.7F, impact*0.7F);
		Destroy(this.gameObject);
	}
}
