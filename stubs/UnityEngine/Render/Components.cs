// Part of the stand-in for the Unity engine: lights, flares, GUI textures, text meshes, particle systems (state only) and gizmos (no-ops).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LightType { Spot = 0, Directional = 1, Point = 2 }

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f;
		public int cullingMask = -1;
	}

	public class LensFlare : Behaviour
	{
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class ParticleAnimator : Component
	{
	}

	/// <summary>No particles move: a system only counts them. While playing it emits <c>emissionRate</c>
	/// per second (if <c>enableEmission</c>), each living <c>startLifetime</c> seconds; a non-looping system
	/// stops playing after <c>duration</c>. With <c>playOnAwake</c> it starts by itself when first used or stepped.</summary>
	public class ParticleSystem : Component
	{
		List<float> _life = new List<float>();
		bool _playing, _paused, _started;
		float _carry;

		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public float startLifetime = 5f;
		public float playbackSpeed = 1f;
		public int maxParticles = 1000;
		public float time;

		public bool isPlaying { get { EnsureStarted(); return _playing; } }

		void EnsureStarted()
		{
			if (_started) return;
			_started = true;
			if (playOnAwake) _playing = true;
		}

		IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (var s in Systems(withChildren))
			{
				s._started = true;
				if (!s._paused && !s._playing) s.time = 0f;
				s._playing = true;
				s._paused = false;
			}
		}

		/// <summary>Stops emitting; living particles run out their lifetime.</summary>
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			foreach (var s in Systems(withChildren)) { s._started = true; s._playing = false; s._paused = false; s.time = 0f; }
		}

		public void Emit(int count)
		{
			for (int i = 0; i < count && _life.Count < maxParticles; i++) _life.Add(startLifetime);
		}

		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren)
		{
			foreach (var s in Systems(withChildren))
			{
				s.EnsureStarted();
				if (s._playing || s._life.Count > 0) return true;
			}
			return false;
		}

		internal void Advance(float dt)
		{
			EnsureStarted();
			if (_paused) return;
			dt *= playbackSpeed;
			for (int i = _life.Count - 1; i >= 0; i--)
			{
				_life[i] -= dt;
				if (_life[i] <= 0f) _life.RemoveAt(i);
			}
			if (!_playing) return;
			time += dt;
			if (enableEmission)
			{
				_carry += emissionRate * dt;
				int n = (int)_carry;
				_carry -= n;
				Emit(n);
			}
			if (time >= duration)
			{
				if (loop) time = duration > 0f ? time % duration : 0f;
				else { _playing = false; time = duration; }
			}
		}

		internal static void AdvanceAll(float dt)
		{
			foreach (var o in FindObjectsOfType(typeof(ParticleSystem))) ((ParticleSystem)o).Advance(dt);
		}

		internal override void AfterClone(Component original)
		{
			base.AfterClone(original);
			// A copy starts afresh, playing on awake like any new object.
			_life = new List<float>();
			_started = _playing = _paused = false;
			time = _carry = 0f;
		}
	}

	/// <summary>Nothing is drawn; only the colour is kept.</summary>
	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}
}
