/*
 * Turns chained cogs and schedules their ticking. Each Update counts full turns of this cog's z
 * angle, plays a size-matched cog sound when the unwrapped angle enters a new sector and the pool
 * is not busy, and sets each slave's angle through teethToFollow; the slave's own Update then
 * passes it on to its slaves.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(AudioSourcePool))]
public class Cog : SceneBehaviour {
	
	public Cog[] slaves;
	
	public int teeth = 6;
	public float cogSoundPerTeeth = 1.0F;
	public CogSoundSize soundSize = 0;
	
	public bool resets = false;
	
	public bool usesAudioSources = false;
	
	Transform localTransform;
	
	float teethLength;
	int sectorLength;
	
	float initialRotation;
	int revolutionCarry;
	int revolutions;
	int currentSector;
	
	CogSounds localSoundConfig;
	AudioSourcePool audioSources;
	
	public Cog() {
		teeth = 6;
		cogSoundPerTeeth = 1.0F;
	}
	
	public void Awake() {
		if (usesAudioSources) {
			localSoundConfig = SoundConfig.config.cog;
			audioSources = GetComponent<AudioSourcePool>();
			if (!audioSources) audioSources = gameObject.AddComponent<AudioSourcePool>();
		}
		
		localTransform = transform;
		
		// Six teeth at one sound per tooth give 60 degrees per tooth and 60-degree sound sectors;
		// the sector length is cut to a whole number.
		teethLength = 360.0F/teeth;
		sectorLength = (int)(360.0F/(teeth*cogSoundPerTeeth));
		
		initialRotation = localTransform.eulerAngles.z;
	}
	
	// use this to push Cogs by the teeth
	public float teethToFollow { set {
			// Subtracting turns the slave against its master; 0, as sent by OnSceneExit, restores
			// its starting angle.
			var newValue = initialRotation - value*teethLength;
			
			var euler = localTransform.eulerAngles;
			euler.z = newValue;
			localTransform.eulerAngles = euler;
	} }
	
	/// <summary>
	/// Does the sound scheduling. The actual turning of cogs is done by the master cog when
	/// it calls teethToFollow of its slaves, recursively.
	/// </summary>
	public void Update () {
		// eulerAngles.z stays within 0 to 360, so the carry remembers which end the angle sat
		// near: going from above 270 to below 90 adds a turn, and the reverse removes one.
		if (localTransform.eulerAngles.z < 90) {
			if (revolutionCarry == 1) revolutions++;
			revolutionCarry = -1;
		} else if (localTransform.eulerAngles.z < 270) {
			revolutionCarry = 0;
		} else {
			if (revolutionCarry == -1) revolutions--;
			revolutionCarry = 1;
		}
			
		// switch to a new sector:
		var oldSector = currentSector;
		currentSector = (int)((localTransform.eulerAngles.z + revolutions*360.0F - initialRotation)/sectorLength);
		if (usesAudioSources && currentSector != oldSector && !audioSources.Busy())
			if (soundSize == CogSoundSize.Small) SoundConfig.play(audioSources.GetIdle(), localSoundConfig.small, SoundPriority.Cog(localTransform.position));
			else if (soundSize == CogSoundSize.Medium) SoundConfig.play(audioSources.GetIdle(), localSoundConfig.medium, SoundPriority.Cog(localTransform.position));
			else SoundConfig.play(audioSources.GetIdle(), localSoundConfig.large, SoundPriority.Cog(localTransform.position));
		
		foreach (var c in slaves) c.teethToFollow = (localTransform.eulerAngles.z + revolutions*360.0F - initialRotation)/teethLength;
	}
	
	public override void OnSceneExit() {
		if (resets) revolutions = 0;
		foreach (var c in slaves) c.teethToFollow = 0;
	}
}
