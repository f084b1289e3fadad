/*
 * Plays ambience and music tracks on pooled AudioSources, with one controller per
 * AmbienceControllerIndex value; each controller's index is its position in the static controllers
 * list. The static Command methods send trigger and volume commands to the controller at the
 * command's index. If that controller has not registered yet, the latest command is cached until
 * it wakes. A trigger takes an idle source, fades every other playing source to zero and, for
 * primary tracks, schedules a return to the stored secondary track. Fades interpolate in decibels
 * and then multiply by the mute and channel-volume product, so that product must stay in step with
 * the live source volumes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Boo.Lang;

[System.Serializable]
[RequireComponent(typeof(AudioSourcePool))]
public class AmbienceController : MonoBehaviour
{
	private bool _mute;
	/// <summary>
	/// Factor applied to every source volume: 1 when audible, 0.01 while muted.
	/// </summary>
	private float mutingProduct;
	/// <summary>
	/// Channel volume (music or ambience) already multiplied into the volumes of playing sources.
	/// </summary>
	private float _ambienceVolumeProduct;
	private AudioSourcePool audioSources;
	private Boo.Lang.List<AudioSource> primarySources;
	private Boo.Lang.List<AudioSource> fadingSources;
	/// <summary>
	/// Last fade target for each source, in the decibel units passed to SoundTool.
	/// SetModifiedVolume reads it to reapply volume modes.
	/// </summary>
	private Dictionary<AudioSource, float> targetVolumes;
	private Dictionary<AudioSource, string> ambienceNames;
	/// <summary>
	/// Playback position for each ambience name, saved when its source fades to zero and used to
	/// resume unless a command asks for a restart.
	/// </summary>
	private Dictionary<string, float> stopTimes;
	private AmbiencePriority currentPriority;
	private string currentName;
	/// <summary>
	/// Remembered secondary track, which RestartToSecondary fades back in after a primary track
	/// ends.
	/// </summary>
	private AudioSource secondaryAudioSource;
	private float secondaryVolume;
	private string secondaryName;
	/// <summary>
	/// Modes and targets are combined with a requested volume in GetTargetedVolume. Additive with
	/// target 0 leaves the volume unchanged.
	/// </summary>
	private AmbienceControllerVolumeMode secondaryVolumeMode;
	private float secondaryVolumeTarget;
	private AmbienceControllerVolumeMode primaryVolumeMode;
	private float primaryVolumeTarget;
	[NonSerialized]
	protected static float _musicVolume = 1f;
	[NonSerialized]
	protected static float _ambienceVolume = 1f;
	[NonSerialized]
	public static Boo.Lang.List<AmbienceController> controllers = new Boo.Lang.List<AmbienceController>(Enum.GetValues(typeof(AmbienceControllerIndex)).Length);
	[NonSerialized]
	private static AmbienceTriggerCommand triggerCommandCache;
	[NonSerialized]
	private static AmbienceVolumeCommand volumeCommandCache;
	public AmbienceController()
	{
		mutingProduct = 1f;
		_ambienceVolumeProduct = 1f;
	}

	public static float musicVolume {
		get {
			return _musicVolume;
		}
		set {
			_musicVolume = value;
			int count = Enum.GetValues(typeof(AmbienceControllerIndex)).Length;
			// Walks indices from M1 toward the value count, which are the controllers Awake
			// assigns to the music volume.
			int step = count < (int)AmbienceControllerIndex.M1 ? -1 : 1;
			for (int i = (int)AmbienceControllerIndex.M1; i != count; i += step) {
				// Indices that are not registered yet are skipped; those controllers pick up the
				// value in Awake.
				if (i < controllers.Count) controllers[i].ambienceVolumeProduct = value;
			}
		}
	}

	public static float ambienceVolume {
		get {
			return _ambienceVolume;
		}
		set {
			_ambienceVolume = value;
			// Controllers below M1 form the ambience channel.
			for (int i = 0; i < (int)AmbienceControllerIndex.M1; ++i) {
				if (i < controllers.Count) controllers[i].ambienceVolumeProduct = value;
			}
		}
	}

	public bool mute {
		get {
			return _mute;
		}
		set {
			if (value != _mute) {
				// Muting multiplies playing sources by 0.01 and unmuting divides by the same
				// factor, so 0.5 becomes 0.005 and then returns to 0.5.
				if (value)
				{
					mutingProduct = 0.01f;
					foreach (AudioSource audioSource in audioSources.EachPlaying())
						audioSource.volume *= mutingProduct;
				}
				else
				{
					// The division has to happen before mutingProduct is reset to 1.
					foreach (AudioSource audioSource in audioSources.EachPlaying())
						audioSource.volume /= mutingProduct;
					mutingProduct = 1f;
				}
				_mute = value;
			}
		}
	}

	public float ambienceVolumeProduct {
		get {
			return _ambienceVolumeProduct;
		}
		set {
			var old = _ambienceVolumeProduct;
			_ambienceVolumeProduct = value;
			// Rescales by new/old, so going from 0.8 to 0.4 halves each playing source. When the
			// old value is 0, only the stored value changes.
			if (old != 0)
			{
				foreach (AudioSource audioSource in audioSources.EachPlaying())
					audioSource.volume *= value / old;
			}
		}
	}

	private float mutingAndVolumeProduct {
		get {
			return mutingProduct * _ambienceVolumeProduct;
		}
	}

	public string trackName {
		get {
			// Looks up the display name in the database by the current key. Returns empty when no
			// track is current.
			return string.IsNullOrEmpty(currentName) ? string.Empty : AmbienceConfig.config.database[currentName].name;
		}
	}

	public void Awake()
	{
		// Registration order fixes the index, so the parent creating one child per enum value
		// gives each child its own index.
		if (!controllers.Contains(this)) controllers.Add(this);
		int index = controllers.IndexOf(this);
		// Puts a space and the enum name for this index before the last character of the
		// GameObject name, so "[AmbienceController]" gains it before the closing bracket.
		gameObject.name = Boo.Lang.Runtime.RuntimeServices.Mid(gameObject.name, 0, -1) + " " + ((System.Collections.IList)Enum.GetValues(typeof(AmbienceControllerIndex)))[index] + gameObject.name.Substring(Boo.Lang.Runtime.RuntimeServices.NormalizeStringIndex(gameObject.name, -1));
		secondaryVolumeMode = AmbienceControllerVolumeMode.Additive;
		secondaryVolumeTarget = 0;
		primaryVolumeMode = AmbienceControllerVolumeMode.Additive;
		primaryVolumeTarget = 0;
		audioSources = GetComponent<AudioSourcePool>();
		audioSources.createGameObjects = true;
		audioSources.ignoreListenerVolume = true;
		// With manualCleaning set, idle sources are released only where this class calls
		// CleanIdleSources: the stop branch of TakeCommand and FadeOutAll.
		audioSources.manualCleaning = true;
		primarySources = new Boo.Lang.List<AudioSource>();
		fadingSources = new Boo.Lang.List<AudioSource>();
		targetVolumes = new Dictionary<AudioSource, float>();
		ambienceNames = new Dictionary<AudioSource, string>();
		stopTimes = new Dictionary<string, float>();
		// Indices at or after M1 start at the music volume and the rest at the ambience volume.
		if (index >= (int)AmbienceControllerIndex.M1) ambienceVolumeProduct = musicVolume; else ambienceVolumeProduct = ambienceVolume;
		// Replays a command that arrived before this controller existed, then clears the cache so
		// the command runs only once.
		if (triggerCommandCache != null && (int)triggerCommandCache.controllerIndex == index)
		{
			Command(triggerCommandCache);
			triggerCommandCache = null;
		}
		if (volumeCommandCache != null && (int)volumeCommandCache.controllerIndex == index)
		{
			Command(volumeCommandCache);
			volumeCommandCache = null;
		}
	}


	public void RestartToSecondary()
	{
		// Fades out everything except the remembered secondary source, then fades the secondary
		// back in.
		StopAllExceptSecondary(AmbienceConfig.config.crossFadeDefaultDuration);
		FadeInSecondary();
	}


	public void StopAll(float fadeTime)
	{
		foreach (AudioSource audioSource in audioSources.EachPlaying())
			FadeToVolume(audioSource, fadeTime, 0);
		fadingSources.Clear();
	}

	public void StopAllExceptSecondary(float fadeTime)
	{
		foreach (AudioSource audioSource in audioSources.EachPlaying())
		{
			if (audioSource != secondaryAudioSource)
				FadeToVolume(audioSource, fadeTime, 0);
		}
		fadingSources.Clear();
	}

	public void FadeInSecondary()
	{
		// Without a secondary source, or with a secondary volume of 0, no track is current, but
		// priority still drops to Secondary.
		if (secondaryAudioSource && secondaryVolume != 0)
		{
			currentName = secondaryName;
			FadeToVolume(secondaryAudioSource, AmbienceConfig.config.crossFadeDefaultDuration, secondaryVolume);
		}
		else currentName = string.Empty;
		currentPriority = AmbiencePriority.Secondary;
	}

	public void FadeToVolume(AudioSource s, float time, float volume)
	{
		// Only a nonzero target starts playback, so a fade to zero never starts a stopped source.
		if (volume != 0 && !s.isPlaying) s.Play();

		StartCoroutine(Fade(s, time, volume));
	}

	/// <summary>
	/// Fades s in 0.05 s steps, interpolating in decibels from its current level to the targeted
	/// volume. For example, a time of 1 gives 20 steps. Each wait aims at startTime + (i+1)*0.05,
	/// so the delays do not add up over the fade. At zero, the playback position is stored by
	/// ambience name and the source is paused. A primary source that ends this way drops priority
	/// to Secondary.
	/// </summary>
	public System.Collections.IEnumerator Fade(AudioSource s, float time, float volume)
	{
		bool no_fade = false;
		fadingSources.Add(s);
		targetVolumes[s] = volume;
		float startTime = Time.time;
		// Times below 0.015 s skip the loop and set the final volume at once. Other times are
		// raised to at least 0.1 s, which means at least 2 steps.
		if (!(time >= 0.015f)) no_fade = true;
		time = Mathf.Max(0.1f, time);
		float steps = Mathf.Ceil(time / 0.05f);
		// Divides out the mute and channel product so it is not applied twice when multiplied back
		// in at each step.
		float originalVolume = SoundTool.LinearToDecibel(s.volume / mutingAndVolumeProduct);
		bool primary = primarySources.Contains(s);
		if (!no_fade)
			if (primary)
			{
				for (int i = 0; i < (int)steps; ++i)
				{
					s.volume = SoundTool.DecibelToLinearLerp(i / steps, originalVolume, TargetedPrimaryVolume(volume)) * mutingAndVolumeProduct;
					yield return new WaitForSeconds(startTime + (i + 1) * 0.05f - Time.time);
				}
			}
			else
			{
				for (int i = 0; i < (int)steps; ++i)
				{
					s.volume = SoundTool.DecibelToLinearLerp(i / steps, originalVolume, TargetedSecondaryVolume(volume)) * mutingAndVolumeProduct;
					yield return new WaitForSeconds(startTime + (i + 1) * 0.05f - Time.time);
				}
			}
		AdjustSourceVolume(s, volume);
		if (volume == 0)
		{
			// Needs an ambienceNames entry for s, which TakeCommand adds before fading a new
			// source in.
			stopTimes[ambienceNames[s]] = s.time;
			s.Pause();
			if (primary) currentPriority = AmbiencePriority.Secondary;
		}
		fadingSources.Remove(s);
	}

	public void AdjustSourceVolume(AudioSource source, float volume)
	{
		// Converts the targeted decibel value to linear and reapplies the mute and channel
		// product.
		if (primarySources.Contains(source)) source.volume = SoundTool.DecibelToLinear(TargetedPrimaryVolume(volume)) * mutingAndVolumeProduct;
		else source.volume = SoundTool.DecibelToLinear(TargetedSecondaryVolume(volume)) * mutingAndVolumeProduct;
	}

	/// <summary>
	/// Scheduled for the length of a primary track. StopAllCoroutines in a later command cancels
	/// it.
	/// </summary>
	public System.Collections.IEnumerator WaitAndEndPrimary(float t)
	{
		yield return new WaitForSeconds(t);
		RestartToSecondary();
	}

	public void TakeCommand(AmbienceTriggerCommand command)
	{
		// A zero volume is a stop request. A primary stop acts only while a primary track is
		// current and returns to the secondary. A secondary stop forgets the secondary volume and
		// fades everything out over cancelFadeOutTime.
		if (command.volume == 0)
			if (command.priority == AmbiencePriority.Primary)
			{
				if (currentPriority == AmbiencePriority.Primary)
				{
					StopAllCoroutines();
					RestartToSecondary();
				}
			} else {
				secondaryVolume = 0;
				StopAllCoroutines();
				audioSources.CleanIdleSources();
				StopAll(command.cancelFadeOutTime);
				currentPriority = AmbiencePriority.Secondary;
				currentName = string.Empty;
			}
		else
		{
			AmbienceSet set;
			if (AmbienceConfig.config.database.TryGetValue(command.name, out set))
			SavedGame.Load((s) => {
				// Names blocked in the saved game are ignored, and no trigger interrupts a current
				// primary track.
				if (!s.blockedAmbiences.Contains(command.name) && currentPriority != AmbiencePriority.Primary)
				{
					// Each accepted trigger resets both channels to Additive with target 0, which
					// undoes earlier volume commands.
					secondaryVolumeMode = AmbienceControllerVolumeMode.Additive;
					secondaryVolumeTarget = 0;
					primaryVolumeMode = AmbienceControllerVolumeMode.Additive;
					primaryVolumeTarget = 0;
					if (command.name != currentName)
					{
						currentName = command.name;
						// The new source starts silent. Secondary tracks loop and primary ones
						// play once.
						AudioSource newAudioSource = audioSources.GetIdle();
						newAudioSource.priority = command.audioPriority;
						newAudioSource.volume = 0;
						newAudioSource.loop = command.priority == AmbiencePriority.Secondary;
						newAudioSource.clip = set.clip;
						// Resumes from the stored stop time, or from 0 when none was saved.
						if (command.restart) newAudioSource.time = 0; else
						{
							float stopTime = 0;
							stopTimes.TryGetValue(command.name, out stopTime);
							newAudioSource.time = stopTime;
						}
						// Cancels pending fades and the primary end timer, then fades the old
						// sources out over the fade-in time, so the change is a cross-fade.
						StopAllCoroutines();
						StopAll(command.fadeInTime);
						ambienceNames[newAudioSource] = command.name;
						FadeToVolume(newAudioSource, command.fadeInTime, command.volume);
						if (command.priority == AmbiencePriority.Primary)
						{
							primarySources.Add(newAudioSource);
							float duration;
							// A duration of 0 plays the whole clip; otherwise the shorter one is
							// used. For example, a 30 s clip with duration 10 gives 10.
							if (command.duration == 0) duration = set.clip.length;
							else duration = Mathf.Min(set.clip.length, command.duration);
							StartCoroutine(WaitAndEndPrimary(duration));
						}
						else
						{
							// A pooled source may have served as a primary before, so it is taken
							// out of primarySources before it becomes the secondary.
							primarySources.Remove(newAudioSource);
							secondaryAudioSource = newAudioSource;
							secondaryVolume = command.volume;
							secondaryName = command.name;
						}
						// Calls SetAmbienceBlocked for this name, which the blockedAmbiences check
						// above tests on later triggers.
						if (command.onlyOnce) SavedGame.SetAmbienceBlocked(command.name, true);
						currentPriority = command.priority;
					}
					else
					{
						// Same name as the current track: fades out the other sources and fades
						// the secondary source to the new volume, restarting it if asked.
						StopAllCoroutines();
						StopAllExceptSecondary(command.fadeInTime);
						if (command.restart) secondaryAudioSource.time = 0;
						FadeToVolume(secondaryAudioSource, command.fadeInTime, command.volume);
					}
				}
			});
				else Debug.LogWarning(new System.Text.StringBuilder("Missing an ambience with the key '").Append(command.name).Append("'.").ToString());
		}
	}

	public float TargetedPrimaryVolume(float volume)
	{
		return GetTargetedVolume(volume, primaryVolumeTarget, primaryVolumeMode);
	}

	public float TargetedSecondaryVolume(float volume)
	{
		return GetTargetedVolume(volume, secondaryVolumeTarget, secondaryVolumeMode);
	}

	public float GetTargetedVolume(float volume, float target, AmbienceControllerVolumeMode modifierType)
	{
		// None returns the target alone, Additive adds it, and any other mode keeps the requested
		// volume. For example, volume -6 with target 3 gives -3 in Additive and 3 in None.
		return modifierType != AmbienceControllerVolumeMode.None ? modifierType != AmbienceControllerVolumeMode.Additive ? volume : volume + target : target;
	}

	public void SetModifiedVolume(AudioSource source)
	{
		float volume;
		// Zero targets are skipped so that sources fading out or already faded are not raised
		// again.
		if (targetVolumes.TryGetValue(source, out volume) && volume != 0) AdjustSourceVolume(source, volume);
	}

	public void TakeCommand(AmbienceVolumeCommand command)
	{
		// Switches the channel to None, so the target replaces requested volumes. Playing sources
		// of that channel that are not mid-fade are updated at once; fading ones pick up the
		// target at each step.
		if (command.channel == AmbiencePriority.Primary)
		{
			primaryVolumeTarget = command.value;
			primaryVolumeMode = AmbienceControllerVolumeMode.None;
		}
		else
		{
			secondaryVolumeTarget = command.value;
			secondaryVolumeMode = AmbienceControllerVolumeMode.None;
		}
		foreach (var source in audioSources.EachPlaying())
		{
			if (!fadingSources.Contains(source) && (command.channel == AmbiencePriority.Primary) == primarySources.Contains(source))
				SetModifiedVolume(source);
		}
	}

	public static void Command(AmbienceVolumeCommand command)
	{
		int index = (int)command.controllerIndex;
		// An index beyond the registered controllers caches only the latest command and overwrites
		// any earlier cached one.
		if (index < controllers.Count) controllers[index].TakeCommand(command); else volumeCommandCache = command;
	}

	public static void Command(AmbienceTriggerCommand command)
	{
		int index = (int)command.controllerIndex;
		if (index < controllers.Count) controllers[index].TakeCommand(command); else triggerCommandCache = command;
	}

	public static void FadeOutAll()
	{
		// Cancels every controller's coroutines and fades all sources out over the default
		// duration, leaving no current track.
		foreach (AmbienceController controller in controllers)
		{
			controller.StopAllCoroutines();
			controller.audioSources.CleanIdleSources();
			controller.StopAll(AmbienceConfig.config.crossFadeDefaultDuration);
			controller.currentName = string.Empty;
			controller.currentPriority = AmbiencePriority.Secondary;
		}
	}

	public void OnDestroy()
	{
		controllers.Remove(this);
	}
}
