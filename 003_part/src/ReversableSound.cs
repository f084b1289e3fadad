/*
 * Plays the machine's raise-plateau sound on one looping pooled audio source while an animation
 * runs. Awake fetches that source and the sound config, so it must run before any animation
 * callback. StartAnimation starts the loop only if the source is silent, and both end callbacks
 * stop it.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof (AudioSourcePool))]
public class ReversableSound : MonoBehaviour, IAnimationAreaListener
{
	private MachineSounds localSoundConfig;
	private ManagedAudioSource mAudioSource;
	
	public void Awake()
	{
		localSoundConfig = SoundConfig.config.machine;
		AudioSourcePool pool = GetComponent<AudioSourcePool>();
		mAudioSource = pool.GetManagedIdle();
	}
	
	/*
	 * Animation forward
	 */
	 
	public void StartAnimation()
	{
		if( !mAudioSource.audioSource.isPlaying )
		{
			AudioSource a = mAudioSource.audioSource;
			a.loop = true;
			SoundConfig.play(a, localSoundConfig.raisePlateau, SoundPriority.Default);
		}
	}
	
	public void ForwardAnimation() 
	{
		mAudioSource.audioSource.pitch = 1.0f;
	}

	 	
	/*
	 * Inverse Animation
	 */
	
	public void BackwardAnimation()
	{
		// A pitch of -1 plays the clip backwards at normal speed.
		mAudioSource.audioSource.pitch = -1.0f;
	}
	
	/*
	 * Stop it.
	 */
	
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
		if( mAudioSource.audioSource.isPlaying )
		{
			mAudioSource.audioSource.Stop();
		}
	}
}
