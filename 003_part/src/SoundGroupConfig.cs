using System;

/// <summary>
/// How a sound group plays: volume in decibels on the game's 0..96 scale, pitch as the divisor
/// SoundConfig.play applies (2 plays at half speed), each spread evenly by its range, and the delay
/// in seconds before the clip starts.
/// </summary>
[Serializable]
public class SoundGroupConfig
{
	public float volume;
	public float volumeRange;
	public float pitch;
	public float pitchRange;
	public float delay;

	/// <summary>
	/// A new group plays at full volume and normal pitch; the asset's values replace these.
	/// </summary>
	public SoundGroupConfig()
	{
		volume = SoundTool.FullScale;
		pitch = 1;
	}
}
