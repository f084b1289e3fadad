/*
 * A walking egg bomb. Awake starts WakeUp, which after activateTimer opens the egg, starts its
 * move sound loop and sets follow. While follow is set, Update turns the egg toward the player and
 * walks it along its local right. Coming within triggerDistance of the player on x, or liveTime
 * running out, starts the self-destruct: the egg coasts on inertia, plays its explode animation
 * and blows up 1.3 seconds later. Touching the player blows it up at once. The blast hides the
 * egg's renderers, plays particles and grows a sphere collider, and the object is destroyed when
 * the particles stop.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(Rigidbody))]
public class PharadeusEgg : MonoBehaviour
{
	public float speed = 10.00f;
	public float activateTimer = 1.00f;
	public float liveTime = 3.00f;
	public float triggerDistance = 1.00f;
	public GameObject mainEggBody;
	public Animation mainEggAnimation;
	public GameObject explodeZone;
	
	public Transform explodeAnimParent;
	public ParticleSystem explodeParticles;
	public exSpriteAnimation explodeAnimForward;
	float gravityMultiplier = 2.00f;
	
	FaradeusEggSounds localSoundConfig;
	AudioSourcePool audioSources;
	AudioSource activeAudioSource;
	Rigidbody localRigid;
	
	bool follow = false;
	bool inertia = false;
	bool previousPosRight = false;
	bool selfDestructActive = false;
	
	private float currentXVel = 0;
	
	SphereCollider expSphereCol;
	bool exploding = false;
	AudioSource moveSoundSource;
	
	public void  Awake()
	{
		audioSources = GetComponent<AudioSourcePool>();
		localSoundConfig = SoundConfig.config.egg;
		localRigid = rigidbody;
		StartCoroutine(WakeUp(activateTimer));
	}
	
	public void  Update()
	{
		// The deltaTime*60 factor equals 1 at 60 frames per second, giving 9.81*2 = 19.62 downward
		// acceleration; at 30 fps it doubles to 39.24 for that frame.
		localRigid.AddForce(Vector3.down * 9.81f * gravityMultiplier * Time.deltaTime * 60.00f, 
			UnityEngine.ForceMode.Acceleration);
		if (this.selfDestructActive)
			this.rigidbody.velocity = this.rigidbody.velocity.ApplyNew( x: this.rigidbody.velocity.x * Time.deltaTime );
		
		if( follow )
		{
			TurnToPlayer();
			transform.Translate(Vector3.right * speed * Time.deltaTime);
			CheckDistance();
		}
		else if( inertia )
		{
			transform.Translate(Vector3.right * speed * Time.deltaTime);
			// Speed loses 2.5*deltaTime of itself per frame. From 10 at 60 fps that is a factor of
			// about 0.958 per frame, so speed falls below 1 and coasting ends after roughly 55
			// frames.
			speed *= (1.00f - 2.5f*Time.deltaTime);
			if( speed < 1 ) inertia = false;
		}
		if (exploding)
		{
			// The radius grows from 1 at 18 per second, so the damage zone switches off about 0.19
			// s after the blast, once it passes 4.45.
			if (expSphereCol.radius > 4.45)
			{
				expSphereCol.enabled = false;
			}
			else
			{
				expSphereCol.radius = expSphereCol.radius + 18.00f * Time.deltaTime;
			}
		
			// explodeParticles was started just before exploding was set, so the egg lives until
			// that effect finishes.
			if (!explodeParticles.isPlaying)
				Destroy(this.gameObject);
		}
	}
	
	public void TurnToPlayer()
	{
		Player player = Player.player;
		if( player != null )
		{
			if( player.transform.position.x > this.transform.position.x )
			{
				transform.eulerAngles = transform.eulerAngles.ApplyNew(y: 0);
				explodeAnimParent.position = explodeAnimParent.position.ApplyNew(z: -0.7986385f);
				if( ! previousPosRight ) previousPosRight = true;
				else
				{
					currentXVel = rigidbody.velocity.x;
				}
			}
			else
			{
				transform.eulerAngles = transform.eulerAngles.ApplyNew(y: 180);
				explodeAnimParent.position = explodeAnimParent.position.ApplyNew(z: -0.7986385f);
				if( previousPosRight ) previousPosRight = false;
				else
				{
					currentXVel = rigidbody.velocity.x;
				}
			}
		}
	}
	
	public void OnCollisionEnter( Collision col  )
	{
		if( exploding ) return;
		
		Player player = col.gameObject.GetComponent<Player>();
		if( player )
		{
			selfDestructActive = true;
			follow = false;
			StartCoroutine(ExplodeAfterSeconds(0));
		}
	}
	
	public void CheckDistance()
	{
		Player player = Player.player;
		if( player )
		{
			// Only horizontal distance counts. Since this runs every follow frame, several
			// SelfDestruct coroutines may start, but the first to run sets selfDestructActive and
			// the rest do nothing.
			if( Mathf.Abs(player.transform.position.x - this.transform.position.x) < triggerDistance ) 
				StartCoroutine(this.SelfDestruct(2.00f));
		}
	}
	
	public IEnumerator SelfDestruct( float liveTime  )
	{
		// Waits liveTime minus 2. The 2 passed from CheckDistance gives a wait of zero, and the
		// default liveTime of 3 from WakeUp fires one second after the egg starts walking.
		yield return new WaitForSeconds(liveTime - 2.00f);
		if (!selfDestructActive)
		{
			//play egg explode animation
			follow = false;
			inertia = true;
			mainEggAnimation.Play("Explode");
			selfDestructActive = true;
			//fade out moving loop sound
			SoundConfig.fade_out(this.gameObject, moveSoundSource);
			//explosion noise
			activeAudioSource = audioSources.GetIdle();
			SoundConfig.play(activeAudioSource, localSoundConfig.trigger, SoundPriority.NearbyObject(transform.position));
			StartCoroutine( ExplodeAfterSeconds( 1.30f ) );
		}
	}
	
	public IEnumerator ExplodeAfterSeconds(  float delay  )
	{
		yield return new WaitForSeconds(delay);
		// A touch during the self-destruct's delay has already set the blast off.
		if( exploding ) yield break;
		// Stops the trigger sound that SelfDestruct started; it is unset when a player touch set
		// the blast off first.
		if( activeAudioSource ) activeAudioSource.Stop();
		
		foreach( Renderer r in this.GetComponentsInChildren<Renderer>() )
			if( !r.GetComponent<ParticleSystem>() ) r.enabled = false;
		
		EnableAnimations();
		
		explodeParticles.Play();
		explodeAnimForward.PlayDefault();
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.explode, SoundPriority.NearbyObject(transform.position));
		
		expSphereCol = explodeZone.GetComponent<SphereCollider>();
		// Reset to 1 so the growth in Update starts from a known size.
		expSphereCol.radius = 1.00f;
		expSphereCol.enabled = true;
		exploding = true;
	}

	public IEnumerator WakeUp(  float delay  )
	{
		yield return new WaitForSeconds(delay);
		
		mainEggAnimation.Play("Open");
		// This is half the Open clip's length, e.g. 0.5 s for a 1 s clip, so the sounds and
		// walking start midway through opening.
		yield return new WaitForSeconds(mainEggAnimation["Open"].length - mainEggAnimation["Open"].length / 2);
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.open, SoundPriority.NearbyObject(transform.position));
		moveSoundSource = audioSources.GetIdle();
		SoundConfig.fade_in(this.gameObject, moveSoundSource, localSoundConfig.eggMoveCycle, SoundPriority.NearbyObject(transform.position));
		
		follow = true;
		mainEggAnimation.Play("RunCycle");
		
		StartCoroutine(SelfDestruct(liveTime));
	}
	
	public void  EnableAnimations()
	{
		explodeAnimForward.GetComponent<exSprite>().enabled = true;
		explodeAnimForward.GetComponent<Renderer>().enabled = true;
		
		float value = 360 * UnityEngine.Random.value;
		// A random roll around z so repeated blasts do not look the same.
		explodeAnimForward.GetComponent<Transform>().eulerAngles = explodeAnimForward.GetComponent<Transform>().eulerAngles.ApplyNew(z: value);
	}
}
