using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades one source's volume, in decibels, to a target over some seconds and then removes
/// itself; a fade to 0 dB stops the source. SoundConfig adds one for every fade_in and fade_out.
/// The newest fade of a source wins: starting one ends the fade already running on that source,
/// so a fade-in right after a fade-out keeps the sound going.
/// </summary>
[Serializable]
public class SoundFader : MonoBehaviour
{
	[NonSerialized]
	static Dictionary<AudioSource, SoundFader> running = new Dictionary<AudioSource, SoundFader>();

	AudioSource source;
	float seconds;
	float fromDb;
	float targetDb;
	float elapsed;
	bool fading;

	/// <summary>
	/// The pitch is not applied: fade_in's play has set it already and fade_out passes the
	/// source's own, and only the volume is faded.
	/// </summary>
	public void Init(AudioSource source, float seconds, float targetDb, float pitch)
	{
		this.source = source;
		this.seconds = seconds;
		this.targetDb = targetDb;
	}

	public void Fade()
	{
		SoundFader other;
		if (running.TryGetValue(source, out other) && other && other != this)
			other.Cancel();
		running[source] = this;
		fromDb = SoundTool.LinearToDecibel(source.volume);
		elapsed = 0;
		fading = true;
		if (seconds <= 0)
			End();
	}

	public void Update()
	{
		if (!fading)
			return;
		if (!source) {
			Cancel();
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed >= seconds)
			End();
		else
			source.volume = SoundTool.DecibelToLinearLerp(elapsed / seconds, fromDb, targetDb);
	}

	void End()
	{
		source.volume = SoundTool.DecibelToLinear(targetDb);
		if (targetDb <= 0)
			source.Stop();
		Cancel();
	}

	void Cancel()
	{
		fading = false;
		Forget();
		Destroy(this);
	}

	void Forget()
	{
		SoundFader current;
		if ((object)source != null && running.TryGetValue(source, out current) && current == this)
			running.Remove(source);
	}

	public void OnDestroy()
	{
		Forget();
	}
}
