// Stand-in for ex2D's exSpriteAnimState (the 2D sprite plugin's per-object playing state of a
// clip): time into the clip, speed, and the end time of each frame.
using System.Collections.Generic;

public class exSpriteAnimState
{
	public string name;
	public exSpriteAnimClip clip;
	/// <summary>The clip's length in seconds at speed 1.</summary>
	public float length;
	/// <summary>Seconds into the clip (a Loop clip wraps it, a PingPong clip counts the way back on up to twice the length).</summary>
	public float time;
	public float speed = 1f;
	/// <summary>frameTimes[i] is the time frame i ends.</summary>
	public List<float> frameTimes = new List<float>();

	public exSpriteAnimState(exSpriteAnimClip clip)
	{
		this.clip = clip;
		name = clip.name;
		Refresh();
	}

	/// <summary>Reads the clip's frames and length again.</summary>
	public void Refresh()
	{
		clip.UpdateLength();
		length = clip.length;
		frameTimes.Clear();
		float end = 0f;
		foreach (exSpriteAnimClip.FrameInfo frame in clip.frameInfos) {
			end += frame.length;
			frameTimes.Add(end);
		}
	}

	/// <summary>The frame shown at the current time; null for a clip without frames.</summary>
	public exSpriteAnimClip.FrameInfo CurrentFrame()
	{
		if (clip.frameInfos.Count == 0)
			return null;
		float t = time;
		if (clip.wrapMode == UnityEngine.WrapMode.PingPong && t > length)
			t = 2f * length - t;
		for (int i = 0; i < frameTimes.Count; i++)
			if (t < frameTimes[i])
				return clip.frameInfos[i];
		return clip.frameInfos[clip.frameInfos.Count - 1];
	}
}
