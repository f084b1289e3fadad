/*
 * Plays the boss's wing beat sound at most once per 0.1 s across all instances, because the guard
 * flag is static.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PharadeusWingSoundConnection : MonoBehaviour
{
	[NonSerialized]
	private static bool isPlaying;
	
	FaradeusSounds localSoundConfig;
	AudioSourcePool audioSources;
	
	public void  Start()
	{
		// Uses the boss's audio pool, so Pharadeus.boss must be set before Start runs.
		audioSources = Pharadeus.boss.GetComponent<AudioSourcePool>();
		localSoundConfig = SoundConfig.config.bosses.faradeus;
	}
	
	public void  WingSound()
	{
		if (!isPlaying)
		{
			isPlaying = true;
			var s = audioSources.GetIdle();
			
			SoundConfig.play(s, localSoundConfig.wingBeat, SoundPriority.Default);
			
			StartCoroutine(ResetSoundState(0.10f));
		}
	}
	
	public IEnumerator ResetSoundState(float delay)
	{
		yield return new WaitForSeconds(delay);
		isPlaying = false;
	}
}
