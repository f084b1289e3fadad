// Stand-in for ex2D's exSpriteAnimation (the 2D sprite plugin's sprite animator): plays its clips
// on game time at the state's speed times the clip's speed, shows each frame on the object's
// exSprite, fires the clips' events with SendMessage when their time passes, and plays the
// default clip from the start when playAutomatically is set. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class exSpriteAnimation : MonoBehaviour
{
	public exSpriteAnimClip defaultAnimation;
	public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();
	public bool playAutomatically = true;

	// Playing state: not serialized, so a copy made by Instantiate starts afresh.
	class Runtime
	{
		public Dictionary<exSpriteAnimClip, exSpriteAnimState> states = new Dictionary<exSpriteAnimClip, exSpriteAnimState>();
		public exSpriteAnimState current;
		public bool playing;
		public exSprite sprite;
		public exAtlas defaultAtlas;
		public int defaultIndex;
	}
	Runtime runtime;

	Runtime State()
	{
		if (runtime != null)
			return runtime;
		// First use, in Awake or earlier from another object's Awake: remember the sprite's own
		// image and start the default clip.
		Runtime r = runtime = new Runtime();
		r.sprite = GetComponent<exSprite>();
		if (r.sprite != null) {
			r.defaultAtlas = r.sprite.atlas;
			r.defaultIndex = r.sprite.index;
		}
		if (playAutomatically && defaultAnimation != null)
			Begin(r, StateOf(r, defaultAnimation), 0f);
		return r;
	}

	void Awake()
	{
		State();
	}

	public void Play(string name)
	{
		Play(name, 0f);
	}

	/// <summary>Starts the named clip <paramref name="time"/> seconds in; an unknown name does nothing.</summary>
	public void Play(string name, float time)
	{
		Runtime r = State();
		exSpriteAnimState state = GetAnimation(name);
		if (state != null)
			Begin(r, state, time);
	}

	public void PlayDefault()
	{
		Runtime r = State();
		if (defaultAnimation != null)
			Begin(r, StateOf(r, defaultAnimation), 0f);
	}

	/// <summary>Halts the current clip where it is; Resume carries on from there.</summary>
	public void Stop()
	{
		State().playing = false;
	}

	public void Resume()
	{
		Runtime r = State();
		if (r.current != null)
			r.playing = true;
	}

	/// <summary>Whether the named clip is playing; an empty name asks about any clip.</summary>
	public bool IsPlaying(string name)
	{
		Runtime r = State();
		return r.playing && r.current != null && (string.IsNullOrEmpty(name) || r.current.name == name);
	}

	public exSpriteAnimState GetAnimation(string name)
	{
		Runtime r = State();
		foreach (exSpriteAnimClip clip in animations)
			if (clip != null && clip.name == name)
				return StateOf(r, clip);
		if (defaultAnimation != null && defaultAnimation.name == name)
			return StateOf(r, defaultAnimation);
		return null;
	}

	/// <summary>The clip last played, or null once a clip that stops at its end has finished.</summary>
	public exSpriteAnimState GetCurrentAnimation()
	{
		return State().current;
	}

	public exSpriteAnimClip.FrameInfo GetCurFrameInfo()
	{
		Runtime r = State();
		return r.current != null ? r.current.CurrentFrame() : null;
	}

	/// <summary>Puts back the image the sprite showed before any clip played.</summary>
	public void SetDefaultSprite()
	{
		Runtime r = State();
		if (r.sprite != null)
			r.sprite.SetSprite(r.defaultAtlas, r.defaultIndex, false);
	}

	static exSpriteAnimState StateOf(Runtime r, exSpriteAnimClip clip)
	{
		exSpriteAnimState state;
		if (!r.states.TryGetValue(clip, out state)) {
			state = new exSpriteAnimState(clip);
			r.states[clip] = state;
		}
		return state;
	}

	void Begin(Runtime r, exSpriteAnimState state, float time)
	{
		state.Refresh();
		state.time = time;
		r.current = state;
		r.playing = true;
		Show(r, state);
	}

	static void Show(Runtime r, exSpriteAnimState state)
	{
		exSpriteAnimClip.FrameInfo frame = state.CurrentFrame();
		if (frame != null && r.sprite != null)
			r.sprite.SetSprite(frame.atlas, frame.index, false);
	}

	void Update()
	{
		Runtime r = State();
		exSpriteAnimState state = r.current;
		if (!r.playing || state == null)
			return;
		float delta = Time.deltaTime * state.speed * state.clip.speed;
		float from = state.time, to = from + delta, length = state.length;
		WrapMode mode = state.clip.wrapMode;
		var due = new List<exSpriteAnimClip.EventInfo>();
		if (mode == WrapMode.Loop || mode == WrapMode.PingPong) {
			float period = mode == WrapMode.Loop ? length : 2f * length;
			if (period <= 0f)
				return;
			if (delta > 0f) {
				for (; to >= period; to -= period, from = 0f)
					Due(state, from, period, true, due);
				Due(state, from, to, false, due);
			}
			state.time = to - Mathf.Floor(to / period) * period;
		} else {
			state.time = Mathf.Clamp(to, 0f, length);
			bool ended = delta > 0f ? to >= length : delta < 0f && to <= 0f;
			if (delta > 0f)
				Due(state, from, state.time, ended, due);
			if (ended && mode != WrapMode.ClampForever) {
				r.current = null;
				r.playing = false;
			}
		}
		Show(r, state);
		// Fired last: a method called here may play another clip.
		foreach (exSpriteAnimClip.EventInfo e in due)
			gameObject.SendMessage(e.methodName, e.param, SendMessageOptions.DontRequireReceiver);
	}

	// Events at or after `from` and before `to` (or at `to` when the pass ends there), in a PingPong
	// clip only on the way out.
	static void Due(exSpriteAnimState state, float from, float to, bool inclusive, List<exSpriteAnimClip.EventInfo> due)
	{
		foreach (exSpriteAnimClip.EventInfo e in state.clip.eventInfos)
			if (e.time >= from && (e.time < to || inclusive && e.time <= to))
				due.Add(e);
	}
}
