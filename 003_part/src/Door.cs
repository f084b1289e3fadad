/*
 * Plays the configured door-open sound on an idle source from this object's AudioSourcePool, with
 * nearby-object priority at its position.
 */
using System;
using UnityEngine;

[Serializable]
public class Door : MonoBehaviour {
	
	AudioSourcePool audioSources;
	DoorSounds localSoundConfig;
	
	public Door() {
	}
	
	public void Awake() {
		audioSources = GetComponent<AudioSourcePool>();
		localSoundConfig = SoundConfig.config.door;
	}
	
	public void open() {
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.open,
			SoundPriority.NearbyObject(transform.position));
	}
}
