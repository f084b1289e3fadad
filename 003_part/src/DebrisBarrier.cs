/*
 * A breakable barrier struck by the staff charge hand. Each hit costs 10 health and rumbles
 * briefly, and Update stops the rumble 0.2 s after the last hit. At zero health the debris falls
 * with random force, the barrier is saved as open, a sound plays and the object is destroyed 4
 * seconds later. If the save already marks the barrier open, Awake removes it.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class DebrisBarrier : MonoBehaviour {

	public float health = 50f;
	public Barrier barrier;

	
	public Animation rumbleAnim;
	public GameObject backgroundPiece;
	public GameObject staffCollider;
	public ParticleSystem loopingHurtParticles;
	public Rigidbody[] debrisPieces;
	
	bool activeAnim;
	bool hittable = true;
	float timeOfLastHit;
	OrbSounds localSoundConfig;

	AudioSourcePool audioSources;
	
	public void Awake(){
		SavedGame.Load((SavedGameState s) => {
			// The barrier value is tested as a bit flag within the saved openBarriers mask.
			if((s.openBarriers & barrier) != 0){
				Destroy(gameObject);
			}
		});
		audioSources=GetComponent<AudioSourcePool>();
		localSoundConfig = SoundConfig.config.bosses.orb;
		
		// Starting the clip and then setting its speed to 0 holds it paused, so hits only need to
		// set the speed back to 1.
		rumbleAnim.Play();
		rumbleAnim["DebrisBarrierRumble"].speed=0;
	}
	
	public void OnTriggerEnter(Collider col){
		StaffChargeHand chargeHand = col.GetComponent<StaffChargeHand>();
		
		if(chargeHand && hittable){
			timeOfLastHit=Time.time;
			loopingHurtParticles.transform.position=col.transform.position;
			loopingHurtParticles.enableEmission=true;
			activeAnim=true;
			rumbleAnim["DebrisBarrierRumble"].speed=1;
			// With the default 50 health, the fifth hit breaks the barrier.
			health-=10f;
			if(health <= 0){
				loopingHurtParticles.enableEmission=false;
				activeAnim=false;
				rumbleAnim.Stop();
				Debug.Log("trying to loosen pieces");
				
				foreach(Rigidbody debris in debrisPieces){
					debris.isKinematic=false;
					debris.useGravity=true;
					// The upward push ranges from 350 to 650, and the sideways push from -175 to
					// 175.
					Vector3 force = Vector3.up * (350f+300f*UnityEngine.Random.value) + Vector3.right * 350f*(0.5f-UnityEngine.Random.value);
					debris.AddForce(force);
				}
				// Clearing hittable stops any further hits from being counted while the object
				// waits to be destroyed.
				hittable=false;
				staffCollider.SetActive(false);
				backgroundPiece.SetActive(false);
				SavedGame.SaveBarrierOpen(barrier);	
				SoundConfig.play(audioSources.GetIdle(),localSoundConfig.eyeShieldExplode,SoundPriority.Default);
				StartCoroutine(WaitAndDestroy());
			}
		}
	}
	
	public void Update () {
		// activeAnim makes the pause happen once per burst of hits instead of on every frame.
		if((Time.time-timeOfLastHit) > 0.2f){
			if(activeAnim){
				activeAnim=false;
				loopingHurtParticles.enableEmission=false;
				rumbleAnim["DebrisBarrierRumble"].speed=0;
			}
		}
	}
	
	public IEnumerator WaitAndDestroy(){
		yield return new WaitForSeconds(4f);
		Destroy(gameObject);
	}		
}
