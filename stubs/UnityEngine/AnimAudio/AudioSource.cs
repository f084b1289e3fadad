// Part of the stand-in for the Unity engine: AudioSource, a player of clips that keeps time but outputs no sound.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	/// <summary>Plays its clip on real (unscaled) time, at its pitch, until the clip ends or for ever
	/// when looping; each frame a playing source hands a frame's worth of its clip's samples to the
	/// OnAudioFilterRead of the behaviours on its object (see AnimAudioSystem).</summary>
	public sealed class AudioSource : Behaviour
	{
		sealed class Voice { public AudioClip clip; public float pos, scale; }

		AudioClip _clip;
		float _time, _volume = 1f;
		bool playing, paused, awoken, wasLive;
		float delay;                                  // seconds before a PlayDelayed start
		double scheduledStart = -1, scheduledEnd = -1; // dsp times, -1 when unset
		List<Voice> oneShots = new List<Voice>();

		public float pitch = 1f;
		public bool loop;
		public int priority = 128;
		public bool mute;
		public bool playOnAwake = true;
		public bool ignoreListenerVolume;
		public bool ignoreListenerPause;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float minDistance = 1f;
		public float maxDistance = 500f;

		/// <summary>A different clip stops the source and rewinds it.</summary>
		public AudioClip clip
		{
			get { return _clip; }
			set
			{
				if (value == _clip) return;
				_clip = value;
				playing = paused = false;
				_time = 0f;
			}
		}

		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }

		/// <summary>The play position in seconds, kept within the clip.</summary>
		public float time
		{
			get { return _time; }
			set { _time = _clip == null ? 0f : Mathf.Clamp(value, 0f, _clip.length); }
		}

		/// <summary>True from Play (also while a delayed or scheduled start waits) until the clip
		/// ends or Stop; false while paused. One-shots count while they last.</summary>
		public bool isPlaying
		{
			get
			{
				EnsureAwake();
				return playing && !paused || oneShots.Count > 0;
			}
		}

		public void Play() { Start(0f, -1); }
		public void PlayDelayed(float delay) { Start(delay, -1); }
		public void PlayScheduled(double time) { Start(0f, time); }

		/// <summary>Keeps the position; Play resumes from it.</summary>
		public void Pause()
		{
			EnsureAwake();
			if (playing) paused = true;
		}

		public void Stop()
		{
			EnsureAwake();
			Halt();
			oneShots.Clear();
		}

		void Start(float delay, double at)
		{
			EnsureAwake();
			if (_clip == null) return;
			// Playing again restarts; a paused or stopped source starts from its position.
			if (playing && !paused) _time = 0f;
			playing = true;
			paused = false;
			this.delay = System.Math.Max(0f, delay);
			scheduledStart = at;
			scheduledEnd = -1;
		}

		void Halt()
		{
			playing = paused = false;
			_time = 0f;
			delay = 0f;
			scheduledStart = scheduledEnd = -1;
		}

		bool live { get { return this && enabled && gameObject.activeInHierarchy; } }

		/// <summary>Stands for Awake: a source with playOnAwake starts when it is first used or first
		/// seen by the frame update, if it is live then.</summary>
		void EnsureAwake()
		{
			if (awoken) return;
			awoken = true;
			wasLive = live;
			if (wasLive && playOnAwake && _clip != null) Start(0f, -1);
		}

		/// <summary>One frame of real time dt: the source advances and, if it sounded, returns its
		/// block of frames*channels samples (null when silent). Disabling stops it; enabling
		/// starts it again when it plays on awake.</summary>
		internal float[] Advance(float dt, int frames, int channels)
		{
			EnsureAwake();
			bool isLive = live;
			if (!isLive)
			{
				if (wasLive) { Halt(); oneShots.Clear(); }
				wasLive = false;
				return null;
			}
			if (!wasLive && playOnAwake && _clip != null) Start(0f, -1);
			wasLive = true;
			if (AudioListener.pause && !ignoreListenerPause) return null;

			float p = float.IsNaN(pitch) ? 0f : pitch;
			float gain = mute ? 0f : _volume;
			float[] block = null;
			if (playing && !paused && _clip != null && Started(dt))
			{
				block = new float[frames * channels];
				Mix(block, channels, _clip, _time, p, gain, loop);
				_time += dt * p;
				float len = _clip.length;
				bool ended = scheduledEnd >= 0 && AudioSettings.dspTime >= scheduledEnd;
				if (!ended && (_time >= len || _time < 0f))
				{
					if (loop && len > 0f && !float.IsInfinity(_time)) _time = ((_time % len) + len) % len;
					else ended = true;
				}
				if (ended) Halt();
			}
			for (int i = 0; i < oneShots.Count; i++)
			{
				Voice v = oneShots[i];
				if (block == null) block = new float[frames * channels];
				Mix(block, channels, v.clip, v.pos, p, gain * v.scale, false);
				v.pos += dt * System.Math.Abs(p);
				if (!(v.pos < v.clip.length)) oneShots.RemoveAt(i--);
			}
			return block;
		}

		/// <summary>Whether a delayed or scheduled start has come.</summary>
		bool Started(float dt)
		{
			if (delay > 0f)
			{
				delay -= dt;
				if (delay > 0f) return false;
				delay = 0f;
			}
			if (scheduledStart >= 0)
			{
				if (AudioSettings.dspTime < scheduledStart) return false;
				scheduledStart = -1;
			}
			return true;
		}

		/// <summary>Adds the clip from position `at` (seconds), read at the pitch, into the block.</summary>
		static void Mix(float[] block, int channels, AudioClip clip, float at, float pitch, float gain, bool loop)
		{
			if (clip.blank || gain == 0f) return;
			int frames = block.Length / channels, n = clip.samples;
			double step = (double)pitch * clip.frequency / AudioSettings.outputSampleRate;
			double pos = (double)at * clip.frequency;
			for (int i = 0; i < frames; i++, pos += step)
			{
				long f = (long)System.Math.Floor(pos);
				if (loop && n > 0) f = ((f % n) + n) % n;
				if (f < 0 || f >= n) continue;
				for (int c = 0; c < channels; c++) block[i * channels + c] += gain * clip.Sample((int)f, c);
			}
		}

		/// <summary>Instantiate copied the fields shallowly: the copy is stopped and starts anew.</summary>
		internal override void AfterClone(Component original)
		{
			oneShots = new List<Voice>();
			Halt();
			awoken = wasLive = false;
		}
	}
}
