/*
 * Lever that a touching player reports to its controller, which calls Loading while a neighbour
 * scene loads, Ready once it is present and Rewind when it is destroyed. Loading starts the engine
 * sounds and the wait animation; Ready plays the ready animations forward and holds them at
 * readyAnimationsLimit; Rewind plays them backward and stops the engine. The open flag lets
 * Loading and Ready act only while closed, and Rewind closes it. The looping engine sound runs
 * until StopEngine disables every issued token.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable()]
public class SceneNeighbourLever : MonoBehaviour {
	public SceneNeighbourController controller;
	public Animation waitAnimation;
	public Animation[] readyAnimations;
	/// <summary>
	/// Normalized time at which the ready animations are held; 1 is the clip's end.
	/// </summary>
	public float readyAnimationsLimit = 1.0f;
	Transform localTransform;
	TowerDoorSounds localSoundConfig;
	AudioSourcePool audioSources;
	List<ChargeSoundEmitterToken> loopTokens = new List<ChargeSoundEmitterToken>();

	bool open;

	public void Awake() {
		localTransform = this.transform;
		localSoundConfig = SoundConfig.config.towerDoor;
		audioSources = this.GetComponent<AudioSourcePool>();
		if (!audioSources)
			audioSources = this.gameObject.AddComponent<AudioSourcePool>();
    }

	public ChargeSoundEmitterToken GetLoopToken()
	{
		var token = new ChargeSoundEmitterToken();
		loopTokens.Add(token);
		return token;
	}

	public void ShutDownLoops()
	{
		foreach (ChargeSoundEmitterToken token in loopTokens)
			token.disabled = true;
	}

	public IEnumerator LoopEngine()
	{
		if (localSoundConfig.engineRun == null)
			yield break;

		var token = GetLoopToken();
		// Only one managed loop plays at a time; while the managed source is busy, a new loop does
		// nothing.
		if (audioSources.ManagedBusy())
			yield break;

		var managedSource = audioSources.GetManagedIdle();
		var source = managedSource.audioSource;

		source.loop = true;
		SoundConfig.play(source, localSoundConfig.engineRun, SoundPriority.NearbyObject(localTransform.position));
		
		float update_delay = Time.fixedDeltaTime * 3f;
		float target_volume = SoundTool.DecibelToLinear(localSoundConfig.engineRun.config.volume);

		float t = 0;

		// Fade-in: t follows 1 − 0.85^n, passing 0.9999 after 57 steps three physics ticks apart,
		// about 3.4 s at a 0.02 s step.
		while (t < 0.9999f && !token.disabled) {
			t = 0.85f * t + 0.15f;
			source.volume = Mathf.Lerp(0, target_volume, t);
			source.priority = SoundPriority.NearbyObject(localTransform.position);
			yield return new WaitForSeconds(update_delay);
		}

		// The fade-out always starts from t = 1, even if the token was disabled during the
		// fade-in.
		t = 1f;
		if (!token.disabled)
			source.volume = target_volume;
		
		while (!token.disabled) {
			source.priority = SoundPriority.NearbyObject(localTransform.position);
			yield return new WaitForSeconds(0.05f);
		}

		// Mirrors the fade-in, taking the same 57 steps down to silence.
		while (t > 0.0001f) {
			t *= 0.85f;
			source.volume = Mathf.Lerp(0, target_volume, t);
			source.priority = SoundPriority.NearbyObject(localTransform.position);
			yield return new WaitForSeconds(update_delay);
		}

		source.loop = false;
		source.Stop();
		yield return null;
		managedSource.spent = true;
	}

	public IEnumerator StartEngine()
	{
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.engineStart, SoundPriority.NearbyObject(localTransform.position));
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(LoopEngine());
	}

	public void StopEngine()
	{
		// Tokens are disabled first so running loops fade out while the stop clip plays.
		ShutDownLoops();
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.engineStop, SoundPriority.NearbyObject(localTransform.position));
	}

	public void OnTriggerEnter(Collider collider)
	{
		var player = collider.GetComponent<Player>();
		if (player)
			controller.Operate(this);
	}
	public IEnumerator Rewind() {
		var prevTime = default(float);
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.dropStart, SoundPriority.NearbyObject(localTransform.position));
		foreach (Animation a in readyAnimations) {
			// A stopped animation restarts from its end; prevTime keeps the last animation's
			// position, and with no ready animations it stays 0.
			prevTime = a.isPlaying ? a[a.clip.name].time : a.clip.length;
			a.Play();
			a[a.clip.name].speed = -1.5f;
			a[a.clip.name].time = prevTime;
		}
		var waitAnim = waitAnimation;
		StopEngine();
		waitAnim.Play();
		waitAnim[waitAnim.clip.name].speed = 0f;
		open = false;
		// Waits prevTime seconds, then polls each frame until every ready animation is back at or
		// before its start.
		yield return new WaitForSeconds(prevTime);
		var allDone = false;
		while (!allDone) {
			allDone = true;
			foreach (Animation a in readyAnimations) {
				if (a[a.clip.name].normalizedTime > 0)
					allDone = false;
			}
			yield return null;
		}
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.dropEnd, SoundPriority.NearbyObject(localTransform.position));
	}

	public void Loading() {
		if (!open) {
			StartCoroutine(StartEngine());
			waitAnimation.Play();
			waitAnimation[waitAnimation.clip.name].speed = 1f;
		}
	}

	public void Ready() {
		if (!open) {
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.liftStart, SoundPriority.NearbyObject(localTransform.position));
			foreach (Animation a in readyAnimations) {
				a.Play();
				a[a.clip.name].speed = 1f;
			}
			StartCoroutine(LimitReadyAnimations());
			open = true;
		}
	}

	public IEnumerator LimitReadyAnimations()
	{	
		var ra = readyAnimations[0];
		// A 2 s first clip with a limit of 0.8 waits 1.6 s before checking.
		yield return new WaitForSeconds(ra[ra.clip.name].length * readyAnimationsLimit);
		foreach (Animation a in readyAnimations)
		{
			// Negative normalized times are moved to 0 first.
			if (a[a.clip.name].normalizedTime < 0)
				a[a.clip.name].normalizedTime = 0;
		}
		var allDone = false;
		while (!allDone) {
			allDone = true;
			foreach (Animation a in readyAnimations) {
				// Each animation that reaches the limit is pinned there at speed 0; liftEnd plays
				// once all have.
				if (a[a.clip.name].normalizedTime < readyAnimationsLimit)
					allDone = false;					
				else {
					a[a.clip.name].normalizedTime = readyAnimationsLimit;
					a[a.clip.name].speed = 0;
				}
			}
			yield return null;
		}

		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.liftEnd, SoundPriority.NearbyObject(localTransform.position));
	}
}
