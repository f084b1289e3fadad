// Part of the stand-in for the Unity engine: the legacy Animation component and its AnimationStates.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	/// <summary>Named states over clips. States advance with scaled game time after Update (see
	/// AnimAudioSystem); Play and CrossFade enable a state and stop the others of its layer, weights
	/// jump rather than blend, and nothing is sampled onto transforms.</summary>
	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		AnimationClip _clip;
		WrapMode _wrapMode = WrapMode.Default;
		bool awoken, wasLive;

		public bool playAutomatically = true;

		/// <summary>The default clip; setting one that has no state yet adds a state for it.</summary>
		public AnimationClip clip
		{
			get { return _clip; }
			set
			{
				_clip = value;
				if (value != null && Find(value.name) == null) AddClip(value, value.name);
			}
		}

		/// <summary>Setting it sets the wrap mode of every state, as in Unity.</summary>
		public WrapMode wrapMode
		{
			get { return _wrapMode; }
			set { _wrapMode = value; foreach (AnimationState s in states) s.wrapMode = value; }
		}

		/// <summary>The state of that name, or null.</summary>
		public AnimationState this[string name] { get { return Find(name); } }

		public bool isPlaying
		{
			get
			{
				EnsureAwake();
				foreach (AnimationState s in states) if (s.enabled) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			EnsureAwake();
			AnimationState s = Find(name);
			return s != null && s.enabled;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null || newName == null) return;
			AnimationState old = Find(newName);
			if (old != null) states.Remove(old);
			AnimationState s = new AnimationState(this, clip, newName);
			if (_wrapMode != WrapMode.Default) s.wrapMode = _wrapMode;
			states.Add(s);
		}

		public bool Play() { return Play(PlayMode.StopSameLayer); }

		public bool Play(PlayMode mode)
		{
			return _clip != null && Play(_clip.name, mode);
		}

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		/// <summary>Enables the state at full weight and stops the others of its layer (or all).
		/// A state that is already playing is not rewound.</summary>
		public bool Play(string animation, PlayMode mode)
		{
			EnsureAwake();
			AnimationState s = Find(animation);
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState o in states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.Stop();
			if (!s.enabled) s.fresh = true;
			s.enabled = true;
			s.weight = 1f;
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		/// <summary>No blending here: the faded-to state simply plays.</summary>
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

		public void Stop()
		{
			EnsureAwake();
			foreach (AnimationState s in states) s.Stop();
		}

		public void Stop(string name)
		{
			EnsureAwake();
			AnimationState s = Find(name);
			if (s != null) s.Stop();
		}

		public void Rewind()
		{
			EnsureAwake();
			foreach (AnimationState s in states) s.time = 0f;
		}

		/// <summary>Nothing to apply: clips have no curves in the stand-in.</summary>
		public void Sample() { }

		public IEnumerator GetEnumerator() { return new List<AnimationState>(states).GetEnumerator(); }

		AnimationState Find(string name)
		{
			if (name == null) return null;
			foreach (AnimationState s in states) if (s.name == name) return s;
			return null;
		}

		bool live { get { return this && enabled && gameObject.activeInHierarchy; } }

		/// <summary>Stands for Awake: the default clip starts when the component is first used or
		/// first seen by the frame update, if it is live then.</summary>
		void EnsureAwake()
		{
			if (awoken) return;
			awoken = true;
			wasLive = live;
			if (wasLive) AutoPlay();
		}

		void AutoPlay()
		{
			if (playAutomatically && _clip != null && Find(_clip.name) != null) Play(_clip.name);
		}

		/// <summary>One frame of scaled time: every enabled state advances, wraps and sends the
		/// events its clip passed; an animation that became live again replays its default clip.</summary>
		internal void Advance(float dt)
		{
			EnsureAwake();
			bool isLive = live;
			if (isLive && !wasLive) AutoPlay();
			wasLive = isLive;
			if (!isLive) return;
			List<AnimationEvent> fired = null;
			List<AnimationState> firedBy = null;
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.enabled) continue;
				s.Step(dt, ref fired, ref firedBy);
			}
			if (fired == null) return;
			for (int i = 0; i < fired.Count; i++)
			{
				if (!this) return;
				AnimationEvent e = fired[i];
				e.animationState = firedBy[i];
				object arg = AnimAudioSystem.EventArgument(gameObject, e);
				gameObject.SendMessage(e.functionName, arg, e.messageOptions);
				e.animationState = null;
			}
		}

		/// <summary>Instantiate copied the fields shallowly: the copy gets its own states, stopped
		/// and at time zero, and starts again as a new component.</summary>
		internal override void AfterClone(Component original)
		{
			List<AnimationState> old = states;
			states = new List<AnimationState>();
			foreach (AnimationState s in old) states.Add(s.CloneFor(this));
			awoken = false;
			wasLive = false;
		}
	}

	public sealed class AnimationState
	{
		readonly Animation owner;
		float _time;
		internal bool fresh; // just started: an event at the start time fires in the first step

		public readonly AnimationClip clip;
		public string name;
		public bool enabled;
		public float speed = 1f;
		public float weight;
		public int layer;
		public WrapMode wrapMode = WrapMode.Default;
		public AnimationBlendMode blendMode = AnimationBlendMode.Blend;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			this.clip = clip;
			this.name = name;
			wrapMode = clip.wrapMode;
		}

		public float length { get { return clip != null ? clip.length : 0f; } }

		/// <summary>Not wrapped: a looping state's time keeps growing, as in Unity.</summary>
		public float time { get { return _time; } set { _time = value; fresh = false; } }

		public float normalizedTime
		{
			get { return length > 0f ? _time / length : 0f; }
			set { time = value * length; }
		}

		public static implicit operator bool(AnimationState s) { return s != null && s.owner; }

		internal void Stop()
		{
			enabled = false;
			_time = 0f;
			fresh = false;
		}

		internal AnimationState CloneFor(Animation copy)
		{
			AnimationState s = new AnimationState(copy, clip, name);
			s.speed = speed;
			s.layer = layer;
			s.wrapMode = wrapMode;
			s.blendMode = blendMode;
			return s;
		}

		WrapMode EffectiveWrap()
		{
			WrapMode w = wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode;
			return w == WrapMode.Default ? WrapMode.Once : w;
		}

		/// <summary>Advances by dt*speed, applies the wrap mode and collects the clip's events
		/// whose time was passed (in clip time, over every loop or ping-pong turn crossed).</summary>
		internal void Step(float dt, ref List<AnimationEvent> fired, ref List<AnimationState> firedBy)
		{
			float from = _time;
			bool includeFrom = fresh;
			fresh = false;
			float move = dt * speed;
			float to = from + move;
			float len = length;
			WrapMode w = EffectiveWrap();
			bool once = w == WrapMode.Once;
			if (once && move > 0f && to >= len) to = from > len ? from : len;
			else if (once && move < 0f && to <= 0f) to = from < 0f ? from : 0f;
			if (clip != null && clip.eventList.Count > 0 && (to != from || includeFrom))
				Collect(from, to, includeFrom, w, ref fired, ref firedBy);
			if (once && (move > 0f && to >= len || move < 0f && to <= 0f))
				Stop();
			else
				_time = to;
		}

		void Collect(float from, float to, bool includeFrom, WrapMode w, ref List<AnimationEvent> fired, ref List<AnimationState> firedBy)
		{
			float len = length;
			bool forward = to >= from;
			float lo = forward ? from : to, hi = forward ? to : from;
			var hits = new List<KeyValuePair<float, AnimationEvent>>();
			foreach (AnimationEvent e in clip.eventList)
			{
				if (w == WrapMode.Loop || w == WrapMode.PingPong)
				{
					if (len <= 0f) continue;
					float period = w == WrapMode.Loop ? len : 2f * len;
					int k0 = (int)System.Math.Floor(lo / period) - 1, k1 = (int)System.Math.Floor(hi / period) + 1;
					for (int k = k0; k <= k1; k++)
					{
						Hit(hits, e, k * period + e.time, from, to, lo, hi, includeFrom, forward);
						if (w == WrapMode.PingPong && e.time > 0f && e.time < len) Hit(hits, e, k * period + 2f * len - e.time, from, to, lo, hi, includeFrom, forward);
					}
				}
				else Hit(hits, e, e.time, from, to, lo, hi, includeFrom, forward);
			}
			hits.Sort((a, b) => forward ? a.Key.CompareTo(b.Key) : b.Key.CompareTo(a.Key));
			if (hits.Count == 0) return;
			if (fired == null) { fired = new List<AnimationEvent>(); firedBy = new List<AnimationState>(); }
			foreach (var h in hits) { fired.Add(h.Value); firedBy.Add(this); }
		}

		/// <summary>A point fires when the step passes it: (from, to] going forward, [to, from)
		/// going back; the start point itself counts in the first step after Play.</summary>
		static void Hit(List<KeyValuePair<float, AnimationEvent>> hits, AnimationEvent e, float at, float from, float to, float lo, float hi, bool includeFrom, bool forward)
		{
			bool inside = at > lo && at < hi || at == to || (includeFrom && at == from);
			if (inside) hits.Add(new KeyValuePair<float, AnimationEvent>(at, e));
		}
	}
}
