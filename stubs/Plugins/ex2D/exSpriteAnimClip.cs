// Stand-in for ex2D's exSpriteAnimClip (the 2D sprite plugin's animation clip): a list of atlas
// frames with their lengths, a wrap mode (AnimationClip's), a playback speed and events that call a method on the
// playing object. It is an AnimationClip here, so it can be kept where one is expected; its
// length is the sum of its frames' lengths.
using System;
using System.Collections.Generic;
using UnityEngine;

public class exSpriteAnimClip : AnimationClip
{
	[Serializable]
	public class FrameInfo
	{
		public exAtlas atlas;
		public int index;
		/// <summary>Seconds the frame is shown at speed 1.</summary>
		public float length;
	}

	[Serializable]
	public class EventInfo
	{
		public float time;
		public string methodName;
		/// <summary>Passed to the method; null calls it without an argument.</summary>
		public object param;
	}

	// wrapMode is AnimationClip's: Default and Once stop on the last frame, Loop and PingPong
	// repeat, ClampForever holds the last frame and keeps playing.
	/// <summary>Multiplies the playing state's speed.</summary>
	public float speed = 1f;
	public List<FrameInfo> frameInfos = new List<FrameInfo>();
	public List<EventInfo> eventInfos = new List<EventInfo>();

	public FrameInfo AddFrame(exAtlas atlas, int index, float length)
	{
		var frame = new FrameInfo { atlas = atlas, index = index, length = length };
		frameInfos.Add(frame);
		UpdateLength();
		return frame;
	}

	/// <summary>A clip with frames is as long as they are; one without keeps the length it was given.</summary>
	public void UpdateLength()
	{
		if (frameInfos.Count == 0)
			return;
		float total = 0f;
		foreach (FrameInfo frame in frameInfos)
			total += frame.length;
		length = total;
	}
}
