/*
 * Turns animation-area events into machine sounds: each callback plays its configured clip at
 * default priority on an idle source from the pool required on the same object.
 */
using System;
using UnityEngine;

[Serializable()]
[RequireComponent(typeof(AudioSourcePool))]
public class EndAnimationSound : MonoBehaviour, IAnimationAreaListener
{
	MachineSounds localSoundConfig;
	AudioSourcePool audioSources;
	
	public void Awake()
	{
		// Awake caches the shared machine sound settings and the pool, so it must run before any
		// callback.
		localSoundConfig = SoundConfig.config.machine;
		audioSources = GetComponent<AudioSourcePool>();
	}

	public void StartAnimation() {
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.start, SoundPriority.Default);
	}
	public void ForwardAnimation() {
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.turnForward, SoundPriority.Default);
	}
	public void BackwardAnimation() {
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.turnBackward, SoundPriority.Default);
	}
	public void EndAnimation() {
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.end, SoundPriority.Default);
	}
	public void EndBackwardAnimation() {
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig._return, SoundPriority.Default);
	}
}
