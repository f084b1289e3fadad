using UnityEngine;

/// <summary>
/// The game's decibel scale runs from 0, silent, to 96, full volume (the 96 dB range of 16-bit
/// audio): 96 is linear 1, every 20 dB below it is a tenth of the amplitude, and 0 or less is
/// silence.
/// </summary>
public static class SoundTool
{
	public const float FullScale = 96f;

	public static float DecibelToLinear(float db)
	{
		if (db <= 0)
			return 0;
		return Mathf.Pow(10, (db - FullScale) / 20);
	}

	/// <summary>
	/// Silence and levels too quiet to reach 0 dB give 0, so the result can be faded from.
	/// </summary>
	public static float LinearToDecibel(float linear)
	{
		if (linear <= 0)
			return 0;
		return Mathf.Max(0, FullScale + 20 * Mathf.Log10(linear));
	}

	/// <summary>
	/// Interpolates in decibels, t from 0 (fromDb) to 1 (toDb), and gives the linear volume.
	/// </summary>
	public static float DecibelToLinearLerp(float t, float fromDb, float toDb)
	{
		return DecibelToLinear(fromDb + (toDb - fromDb) * Mathf.Clamp01(t));
	}
}
