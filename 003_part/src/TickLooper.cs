/*
 * Plays the machine tick sound over and over on idle pooled audio sources while an animation runs.
 * StartAnimation starts one loop coroutine, guarded by looping, and either end callback stops it.
 * Each gap is staticDelta plus a random part up to randomDelta: 0.5 and 0.2 give gaps from 0.5 to
 * 0.7 s.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
[RequireComponent (typeof (AudioSourcePool))]
public class TickLooper : MonoBehaviour, IAnimationAreaListener
{
	public float staticDelta;
	public float randomDelta;

	private MachineSounds localSoundConfig;
	private AudioSourcePool audioSources;
	
	private bool looping = false;
	
	public void Awake()
	{
		localSoundConfig = SoundConfig.config.machine;
		audioSources = GetComponent<AudioSourcePool>();
	}

	public void StartAnimation()
	{
		if( ! looping )
		{
			looping = true;
			StartCoroutine( Loop() );
		}
	}
	
	public void ForwardAnimation() { }
	
	public void BackwardAnimation() { }
	
	public void EndAnimation()
	{
		Stop();
	}
	
	public void EndBackwardAnimation()
	{
		Stop();
	}
	
	public void Stop()
	{
		looping = false;
		StopAllCoroutines();
	}
	
	public IEnumerator Loop()
	{		
		while( true )
		{
			SoundConfig.play( audioSources.GetIdle(), localSoundConfig.tick, SoundPriority.Default );
			
			yield return new WaitForSeconds( staticDelta + UnityEngine.Random.value * randomDelta );
		}
	}
}
