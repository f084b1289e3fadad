/*
 * Compresses audio samples in place: a level above threshold decibels has its excess divided by
 * ratio, and the sample keeps its sign.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable()]
public class DynamicRangeFilter : MonoBehaviour
{
	public float threshold = 50f;
	public int ratio = 4;

	public void OnAudioFilterRead(float[] _data, int _channels)
	{
		var inv_ratio = 1f/ratio;
		foreach (int sample in Builtins.range(_data.Length))
		{
			var linear = _data[sample];
			var db = SoundTool.LinearToDecibel(Mathf.Abs(linear));
			// With threshold 50 and ratio 4, a 70 dB sample becomes 50 + 0.25 × 20 = 55 dB.
			if (db > threshold)
				db = threshold + inv_ratio*(db - threshold);
			if (linear >= 0)
				_data[sample] = SoundTool.DecibelToLinear(db);
			else
				_data[sample] = -SoundTool.DecibelToLinear(db);
		}
	}
}
