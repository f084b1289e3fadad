/*
 * When OnDoorHitFloor is called, plays the floor-impact particles and the king's door-close sound
 * on an idle pooled audio source, with priority based on this object's position.
 */
using UnityEngine;

[System.Serializable]
public class KingDoor : MonoBehaviour
{
	public ParticleSystem hitFloorParticles;
	
	private KingSounds localSoundConfig;
	private AudioSourcePool audioSources;
	
	public void Awake () {
		audioSources = GetComponent<AudioSourcePool>();
		localSoundConfig = SoundConfig.config.bosses.king;
	}
	
	public void OnDoorHitFloor ()
	{
		hitFloorParticles.Play();
		
		SoundConfig.play(
				audioSources.GetIdle(),
				localSoundConfig.doorClose, 
				SoundPriority.NearbyObject(transform.position));
	}
}
