/*
 * Plays the oleg footstep sound on an idle source from the object's AudioSourcePool, prioritised
 * by the object's position. Awake caches the pool, sound set and transform that footstepSound
 * uses.
 */
using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class OlegFootstepSoundShortcut : PBTrigger
{
	private AudioSourcePool audioSources;
	
	private OlegSounds localSoundConfig;
	
	private UnityEngine.Transform localTransform;
	
	public OlegFootstepSoundShortcut()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
		audioSources = (AudioSourcePool)this.GetComponent(typeof(AudioSourcePool));
		localSoundConfig = SoundConfig.config.oleg;
		localTransform = this.transform;
	}
	
	public void footstepSound()
	{
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.footsteps, SoundPriority.NearbyObject(localTransform.position));
	}
}
