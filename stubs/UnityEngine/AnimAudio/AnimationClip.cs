// Part of the stand-in for the Unity engine: legacy animation clips (length, wrap mode, events; no curves) and their events.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}

	/// <summary>A clip has only a name, a length, a wrap mode and its events here; whoever builds
	/// an object (a level builder, a test) makes its clips with <c>new AnimationClip(name, length)</c>.</summary>
	public class AnimationClip : Object
	{
		float _length;
		readonly List<AnimationEvent> _events = new List<AnimationEvent>();
		public WrapMode wrapMode = WrapMode.Default;

		public AnimationClip() { }

		public AnimationClip(string name, float length)
		{
			this.name = name;
			_length = length;
		}

		/// <summary>Settable in the stand-in, as there are no curves to measure it from.</summary>
		public float length { get { return _length; } set { _length = value < 0 ? 0 : value; } }

		public void AddEvent(AnimationEvent evt)
		{
			if (evt == null) return;
			// Kept in time order so a step fires them in the order they are passed.
			int i = _events.Count;
			while (i > 0 && _events[i - 1].time > evt.time) i--;
			_events.Insert(i, evt);
		}

		internal List<AnimationEvent> eventList { get { return _events; } }
	}

	public sealed class AnimationEvent
	{
		public string functionName = "";
		public float time;
		public string stringParameter = "";
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;

		/// <summary>The state that fired the event, while it is being sent.</summary>
		public AnimationState animationState { get; internal set; }

		public AnimationEvent() { }
	}
}
