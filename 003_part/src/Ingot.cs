/*
 * Plays the ingot's ground impact sound from its audio pool at its position on each collision,
 * unless the pool reports itself busy.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class Ingot : MonoBehaviour{
	private IngotSounds localSoundConfig = null;
	private AudioSourcePool audioSources;

	private Transform localTransform;

	
	public void Awake() {
		localSoundConfig = SoundConfig.config.ingot;
		audioSources = GetComponent<AudioSourcePool>();
		localTransform = transform;
	}
	
	public void OnCollisionEnter(Collision collision) {	
	if(!audioSources.Busy())
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.impactGround, SoundPriority.Impact(localTransform.position));
	}
}
