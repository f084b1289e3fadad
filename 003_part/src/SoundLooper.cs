using UnityEngine;
using System;
using System.Collections;
using System.Reflection;
using Boo.Lang;

[RequireComponent (typeof (AudioSourcePool))]
[Serializable]
public class SoundLooper : MonoBehaviour, IPBListener
{
	private AudioSourcePool audioSourcePool;
	
	public string register;
	public string soundName;
	
	/*
	 * For PBs
	 */
	
	public bool waitsForPushButton = false;
	public bool newSoundsEveryLoop = false;
	public float randomDelay = 0f;
	public float fixedDelay = 0f;
	public bool playOnEnable = false;

	// Private
	
	private float nextEventTime;
	
	// Cache... ? Some of is is there to ensure the behaviour is consistent even if some parameters are not set or changed after Awake
	private SoundGroupOne soundGroupOne;
	private SoundGroupMany soundGroupMany;
	private object registerValue;
	private FieldInfo soundFInfo;
	private MethodInfo playSoundMInfo;
	
	private bool started = false;
	private bool disabled = false;
	private int audioSourceIndex = 0;
	private AudioSource[] audioSources;

	public void Awake()
	{
		audioSourcePool = GetComponent<AudioSourcePool>();

		// Use 2 sources when looping
		audioSources = new AudioSource[2];
		audioSources[0] = audioSourcePool.GetUnshared();
		if( newSoundsEveryLoop ) {
			audioSources[1] = audioSourcePool.GetUnshared();
		}

		// Start with 0 as source index
		audioSourceIndex = 0;

		// In case we're playing the same sound again and again, set only one source to loop=true
		if( ! newSoundsEveryLoop ) {
			// When the same sound repeats, one looping source is enough and no coroutine is
			// needed.
			audioSources[audioSourceIndex].loop = true;
		}

		// Cache game settings
		BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
		if( !string.IsNullOrEmpty(register) )
		{
			// The register and sound are fields looked up by name on SoundConfig. An unknown
			// register or sound name leaves the sound null, and the looper is disabled below.
			FieldInfo rFInfo = typeof(SoundConfig).GetField(register, flags);
		
			if( rFInfo != null ) { registerValue = rFInfo.GetValue(SoundConfig.config); }
			
			object soundValue = null;
			
			if( registerValue != null ) {
				soundFInfo = registerValue.GetType().GetField(soundName, flags);
				if( soundFInfo != null ) { soundValue = soundFInfo.GetValue(registerValue); }
			}
			
			if( soundValue != null )
			{
				// Finds the play overload that matches the runtime type of the sound group. If no
				// overload matches, the looper is disabled below.
				playSoundMInfo = typeof(SoundConfig).GetMethod("play", new Type[]{typeof(AudioSource), soundValue.GetType(), typeof(int) });
				
				if( soundValue.GetType() == typeof( SoundGroupOne ) ) { soundGroupOne = soundValue as SoundGroupOne; }
				else if( soundValue.GetType() == typeof( SoundGroupMany ) ) { soundGroupMany = soundValue as SoundGroupMany; }
			}
			
			if( playSoundMInfo == null )
			{
				Debug.Log ("Sound is not available: '" + register + "/" + soundName + "'", this);
				disabled = true;
			}
		}
		else { Debug.LogWarning( "PBSound does not have a register configured.", this); }
	}
	
	public void OnEnable()
	{
		if ( playOnEnable ) { Play(); }
	}
	
	public void OnDisable()
	{
		// A looper that plays on enable ends its loop here, so OnEnable starts one anew instead of
		// a second one beside it.
		if( playOnEnable )
		{
			StopAllCoroutines();
			foreach( AudioSource source in audioSources ) { if( source ) { source.Stop(); } }
		}
		started = false;
	}
	
	public void Play()
	{
		// The started flag makes Play idempotent until OnDisable clears it. Push-button loopers
		// start only from OnPushButton.
		if( ! waitsForPushButton && ! started)
		{
			started = true;
			
			if( newSoundsEveryLoop ) { StartCoroutine( PlaySoundLoop() ); }
			else { PlaySound(); }
		}
	}

	/// <summary>
	/// Start calls Play again; if OnEnable already played, started blocks a second start.
	/// </summary>
	public void Start()
	{
		Play();
	}

	 //============================================================================================
	// Functions for play sounds.
	//============================================================================================
	
	public void PlaySound()
	{
		if( playSoundMInfo != null && ! disabled )
		{
			playSoundMInfo.Invoke(
				SoundConfig.config,
				new object[] {
					 audioSources[audioSourceIndex],
					 soundFInfo.GetValue(registerValue),
					 SoundPriority.Default
				}
			);
		}
	}
		
	/*
	 * Being started on push button
	 */
	public void OnPushButton()
	{
		if( waitsForPushButton && ! started)
		{
			started = true;
			
			if( newSoundsEveryLoop ) { StartCoroutine( PlaySoundLoop() ); }
			else { PlaySound(); }
		}
	}

	/*
	 * You know what it does.
	 */
	public IEnumerator PlaySoundLoop()
	{
		// The first clip is scheduled 0.2 s ahead on the DSP clock, which gives the scheduler time
		// to queue it.
		double nextEventTime = AudioSettings.dspTime + 0.2;
				
		while(true)
		{
			AudioClip nextClip;
			float pitch;
			float volume;
			float delay;
						
			// Now select the next clip according to group
			if( soundGroupOne != null) {
				if( soundGroupOne.sound ) {
					nextClip = soundGroupOne.sound;
					pitch = SoundConfig.pitchRandom(soundGroupOne);
					volume = SoundConfig.volumeRandom(soundGroupOne);
					delay = soundGroupOne.config.delay;
				}
				else {
					// Clip is NULL! Abort without checking for pitch etc.
					break;
				}
			}
			else if( soundGroupMany != null) {
				if( soundGroupMany.sound != null && soundGroupMany.sound.Length > 0 ) {
					// The sound index advances before it is read, so the first clip played is
					// index current+1. With 3 sounds and current 2, index 0 plays.
					soundGroupMany.current = (soundGroupMany.current + 1) % soundGroupMany.sound.Length;
					nextClip = soundGroupMany.sound[soundGroupMany.current];
					pitch = SoundConfig.pitchRandom(soundGroupMany);
					volume = SoundConfig.volumeRandom(soundGroupMany);
					delay = soundGroupMany.config.delay;
				}
				else {
					// Clip is NULL! Abort without checking for pitch etc.
					break;
				}
			}
			else
			{
				Debug.LogWarning("Sound Looper only has proper support for SoundGroupOne(one_sounds) and SoundGroupMany(many_sounds)");
				break;
			}
			
			AudioSource source = audioSources[audioSourceIndex];
			// Toggles between sources 0 and 1.
			audioSourceIndex = 1 - audioSourceIndex;
			
			float rDelay = (randomDelay == 0)?0:UnityEngine.Random.Range(0, randomDelay);
			// Clip length in seconds is samples divided by the clip's own rate, multiplied by pitch
			// because the source pitch is 1/pitch. A 48000-sample clip at 48000 Hz with pitch 2
			// lasts 2 s.
			double duration = fixedDelay + rDelay + delay + ((double) nextClip.samples / (double) nextClip.frequency) * pitch;
			
			PlayScheduled(nextEventTime, source, nextClip, volume, pitch, delay, SoundPriority.Default);
			
			// The next start is accumulated on the DSP clock rather than taken from
			// WaitForSeconds, so the clips stay gapless.
			nextEventTime += duration;
		
			yield return new WaitForSeconds( (float) duration );
		}
	}
	
	public void PlayScheduled( double time, AudioSource source, AudioClip sound, float volume, float pitch, float delay, int priority )
	{
		// The config stores pitch as a divisor and volume in decibels.
		source.pitch = 1.0f / pitch;
		source.volume = SoundTool.DecibelToLinear(volume);
		source.priority = priority;
		
		source.clip = sound;
		if( source.clip && source.enabled )
		{
			source.PlayScheduled( time );
		}
	}
}
