// Part of the stand-in for the Unity engine: the frame update that advances animations and audio.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>After Update and coroutines each frame: every live Animation advances on scaled time
	/// and sends its clip events; every live AudioSource advances on real time and hands its samples
	/// to OnAudioFilterRead on its object, and the listeners get the mix.</summary>
	internal static class AnimAudioSystem
	{
		const int OutputChannels = 2;
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// Components seen so far, so that one whose object was deactivated is still noticed.
		static readonly List<Animation> animations = new List<Animation>();
		static readonly List<AudioSource> sources = new List<AudioSource>();
		static readonly Dictionary<System.Type, MethodInfo> filterMethods = new Dictionary<System.Type, MethodInfo>();
		static float lastRealtime;

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init()
		{
			Host.frameUpdate += OnFrame;
			Host.reset += OnReset;
		}

		static void OnReset()
		{
			animations.Clear();
			sources.Clear();
			lastRealtime = 0f;
			AudioListener.ResetStatics();
			AudioSettings.ResetStatics();
		}

		static void Track<T>(List<T> known) where T : Component
		{
			known.RemoveAll(c => !c);
			var seen = new HashSet<T>(known);
			foreach (Object o in Object.FindObjectsOfType(typeof(T)))
			{
				T c = o as T;
				if (c != null && seen.Add(c)) known.Add(c);
			}
		}

		static void OnFrame(float dt)
		{
			Track(animations);
			foreach (Animation a in animations.ToArray()) if (a) a.Advance(dt);

			float now = Time.realtimeSinceStartup;
			float real = now < lastRealtime ? dt : now - lastRealtime;
			lastRealtime = now;
			if (real <= 0f) real = dt;
			AudioSettings.Advance(real);
			int frames = System.Math.Max(1, (int)System.Math.Round(real * AudioSettings.outputSampleRate));

			Track(sources);
			float[] mix = new float[frames * OutputChannels];
			foreach (AudioSource s in sources.ToArray())
			{
				if (!s) continue;
				float[] block = s.Advance(real, frames, OutputChannels);
				if (block == null) continue;
				Filter(s.gameObject, block);
				float gain = s.ignoreListenerVolume ? 1f : AudioListener.volume;
				for (int i = 0; i < mix.Length; i++) mix[i] += gain * block[i];
			}
			if (AudioListener.pause) System.Array.Clear(mix, 0, mix.Length);
			foreach (Object o in Object.FindObjectsOfType(typeof(AudioListener)))
			{
				AudioListener l = o as AudioListener;
				if (l && l.enabled && l.gameObject.activeInHierarchy) Filter(l.gameObject, (float[])mix.Clone());
			}
		}

		/// <summary>Calls OnAudioFilterRead(float[], int) on the enabled behaviours of the object.</summary>
		static void Filter(GameObject go, float[] data)
		{
			if (!go) return;
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				if (!mb || !mb.enabled) continue;
				MethodInfo m = FilterMethod(mb.GetType());
				if (m == null) continue;
				try { m.Invoke(mb, new object[] { data, OutputChannels }); }
				catch (TargetInvocationException e) { Debug.LogError((e.InnerException ?? e).ToString()); }
			}
		}

		static MethodInfo FilterMethod(System.Type type)
		{
			MethodInfo m;
			if (filterMethods.TryGetValue(type, out m)) return m;
			for (System.Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethod("OnAudioFilterRead", Any, null, new[] { typeof(float[]), typeof(int) }, null);
			filterMethods[type] = m;
			return m;
		}

		/// <summary>The argument an animation event sends, chosen by the parameter of the receiving
		/// method as Unity does: a string, float, int, object reference, the event itself, or none.</summary>
		internal static object EventArgument(GameObject go, AnimationEvent e)
		{
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				if (!mb) continue;
				for (System.Type t = mb.GetType(); t != null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(Any))
					{
						if (m.Name != e.functionName) continue;
						ParameterInfo[] ps = m.GetParameters();
						if (ps.Length == 0) return null;
						if (ps.Length != 1) continue;
						System.Type p = ps[0].ParameterType;
						if (p == typeof(string)) return e.stringParameter;
						if (p == typeof(float)) return e.floatParameter;
						if (p == typeof(int)) return e.intParameter;
						if (p == typeof(AnimationEvent)) return e;
						if (typeof(Object).IsAssignableFrom(p)) return e.objectReferenceParameter;
					}
			}
			return null;
		}
	}
}
