/*
 * Runs a scene's ambience in one of two modes. In AmbienceControllers mode, entering the scene
 * sends one trigger command to the ambience controller. In Independent mode, entering starts each
 * listed clip looping on a pooled source with a queued fade-in, exiting queues a fade-out for
 * every playing source, and FixedUpdate advances all queued fades one step per physics tick. Each
 * instance is also kept in a static list while it exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable()]
public class AudioSourceFadeStatus {
	public float start;
	public float end;
	public float max;
	public float min;
	public int steps;
	public int current_step;
	public AudioSource source;
	/// <summary>
	/// Fades one source between two decibel levels, one step per update call.
	/// </summary>
	public AudioSourceFadeStatus(float start, float end, int steps, AudioSource source)
	{
		this.start = start;
		this.end = end;
		max = Mathf.Max(start, end);
		min = Mathf.Min(start, end);
		this.steps = steps;
		this.source = source;
		current_step = 0;
	}

	public bool finished()
	{
		return current_step > steps;
	}

	/// <summary>
	/// Interpolates the decibel level linearly, then converts it: with start 0, end 40 and 100
	/// steps, step 25 sets DecibelToLinear(10). The call at step == steps applies the end level, or
	/// stops the source when end is 0, so finished turns true only after steps + 1 calls.
	/// </summary>
	public void update()
	{
		if (current_step < steps)
			source.volume = SoundTool.DecibelToLinear(start + (end - start) * current_step / steps);
		else if (current_step == steps)
			if (end == 0)
				source.Stop();
			else
				source.volume = SoundTool.DecibelToLinear(end);
		current_step++;
	}
}

[Serializable()]
public class SceneSoundClip
{
	public AudioClip clip;
	public float volume;
}

[Serializable()]
[RequireComponent(typeof(AudioSourcePool))]
[ExecuteInEditMode()]
public class SceneAmbience : SceneBehaviour
{
	public SceneAmbienceMode mode;

	public string ambienceName;
	public AmbienceControllerIndex controller;
	public bool restart;
	public float volume = 0;
	public AmbiencePriority priority;
	public float fadeInTime;
	public float duration;
	public bool onlyOnce;
	public AmbienceStopperAction stopperAction;
	public bool customDuration = false;
	public bool isMusic = false;

	public List<SceneSoundClip> ambiance = new List<SceneSoundClip>();
	public float ambianceFadeTime = 2f;
	private AudioSourcePool audioSources;
	private List<AudioSourceFadeStatus> audioSourceFadeStatuses;
	/// <summary>
	/// Holds every live instance, added once in Awake and removed in OnDestroy.
	/// </summary>
	[NonSerialized()]
	public static List<SceneAmbience> allSceneAmbiences = new List<SceneAmbience>();
    
	public void Awake()
	{
		if (!allSceneAmbiences.Contains(this))
			allSceneAmbiences.Add(this);

		// The pool and fade list exist only in Independent mode, and the other methods touch them
		// only in that mode.
		if (mode == SceneAmbienceMode.Independent) {
			audioSources = this.GetComponent<AudioSourcePool>();
			audioSourceFadeStatuses = new List<AudioSourceFadeStatus>();
		}
	}

	public void OnDestroy()
	{
		allSceneAmbiences.Remove(this);
	}

	public void FixedUpdate()
	{
		if (mode == SceneAmbienceMode.Independent) {
			List<AudioSourceFadeStatus> finishedStatuses = null;
			foreach (AudioSourceFadeStatus status in audioSourceFadeStatuses) {
				status.update();
				if (status.finished()) {
					if (finishedStatuses == null)
						finishedStatuses = new List<AudioSourceFadeStatus>();
					finishedStatuses.Add(status);
				}
			}
			// Finished fades are removed after the loop, because removing from a list while
			// enumerating it throws.
			if (finishedStatuses != null) {
				foreach (AudioSourceFadeStatus status in finishedStatuses)
					audioSourceFadeStatuses.Remove(status);
			}
		}
	}

	public override void OnSceneInit() { }

	public override void OnSceneEnter()
	{
		if (mode == SceneAmbienceMode.AmbienceControllers) {
			// A zero volume sends a silent trigger with no name, at secondary priority when
			// stopperAction is KillBoth and primary otherwise.
			if (volume == 0) {
				var priority = stopperAction == AmbienceStopperAction.KillBoth ? AmbiencePriority.Secondary : AmbiencePriority.Primary;
				AmbienceController.Command ( new AmbienceTriggerCommand {
					controllerIndex= this.controller,
					restart = this.restart,
					name = string.Empty,
					volume = 0f,
					priority = priority,
					fadeInTime = 0f,
					duration = 0,
					onlyOnce = false         
				} );
			} else {
				AmbienceController.Command ( new AmbienceTriggerCommand {
					controllerIndex= this.controller,
					restart = this.restart,
					name = ambienceName,
					volume = volume,
					priority = priority,
					fadeInTime = fadeInTime,
					duration = duration,
					onlyOnce = onlyOnce       
				} );
			}
		} else {
			foreach (SceneSoundClip sample in ambiance) {
				var src = audioSources.GetIdle();
				src.clip = sample.clip;
				src.volume = 0;
				src.loop = true;
				src.Play();
				// Fade length is counted in physics ticks: a 2 s fade at a 0.02 s fixed step gives
				// 100 steps.
				audioSourceFadeStatuses.Add(new AudioSourceFadeStatus(0, sample.volume, (int)(ambianceFadeTime / Time.fixedDeltaTime), src));
			}
		}
	}

	public override void OnSceneExit()
	{
		if (mode == SceneAmbienceMode.Independent) {
			// Pending fade-ins are dropped so they cannot keep setting volumes while the fade-outs
			// run.
			audioSourceFadeStatuses.Clear();
			using (IEnumerator<AudioSource> playing = audioSources.EachPlaying()) {
				while (playing.MoveNext()) {
					AudioSource src = playing.Current;
					var max_volume = SoundTool.FullScale;
					// A clip not found in the list is measured against SoundTool.FullScale.
					foreach (SceneSoundClip sample in ambiance) {
						if (src.clip == sample.clip) {
							max_volume = sample.volume;
							break;
						}
					}
					var db = SoundTool.LinearToDecibel(src.volume);
					// Fade-out length scales with the current level: at 20 dB against a maximum of
					// 40, a 2 s fade at 0.02 s steps gives 50 steps.
					audioSourceFadeStatuses.Add(new AudioSourceFadeStatus(db, 0, (int)(db / max_volume * ambianceFadeTime / Time.fixedDeltaTime), src));
				}
			}
		}
	}
}
