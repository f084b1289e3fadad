using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Hands out the sources an object plays its sounds on, making them as they are needed. Shared
/// sources (GetIdle) go back to the pool as soon as they fall silent; unshared ones (GetUnshared)
/// belong to their caller for good; managed ones (GetManagedIdle) until the caller marks them
/// spent. Unless manualCleaning is set, the sources the pool made are removed once they are idle
/// and shared.
/// </summary>
public partial class AudioSourcePool {
	/// <summary>
	/// Shared sources the pool holds at most; beyond it GetIdle cuts off the least important one.
	/// </summary>
	const int maxSharedSources = 8;
	/// <summary>
	/// Managed sources out at once at most.
	/// </summary>
	const int maxManagedSources = 4;

	/// <summary>
	/// New sources get a child object each, which callers may move, instead of sitting on this one.
	/// </summary>
	public bool createGameObjects;
	/// <summary>
	/// New sources ignore AudioListener.volume, the master volume.
	/// </summary>
	public bool ignoreListenerVolume;
	/// <summary>
	/// Idle sources are removed only by CleanIdleSources, so a paused source keeps its place.
	/// </summary>
	public bool manualCleaning;

	/// <summary>
	/// Unshared sources and managed ones not yet spent: GetIdle never hands them out.
	/// </summary>
	private List<AudioSource> exclusiveAudioSources = new List<AudioSource>();
	/// <summary>
	/// Sources handed out during this frame: they may not play yet, but they are spoken for.
	/// </summary>
	private List<AudioSource> tempInitSources = new List<AudioSource>();
	private int tempInitFrame = -1;
	private List<AudioSource> madeSources = new List<AudioSource>();
	private List<ManagedAudioSource> managedSources = new List<ManagedAudioSource>();

	/// <summary>
	/// A silent shared source, made if there is none. When the pool is full and everything
	/// plays, the least important playing source is stopped and handed out.
	/// </summary>
	public AudioSource GetIdle() {
		Refresh();
		AudioSource source = FindIdle();
		if (!source && SharedCount() >= maxSharedSources) {
			source = LeastImportant();
			if (source)
				source.Stop();
		}
		if (!source)
			source = Make();
		return HandOut(source);
	}

	/// <summary>
	/// A source for the caller alone, never handed out again.
	/// </summary>
	public AudioSource GetUnshared() {
		Refresh();
		AudioSource source = FindIdle();
		if (!source)
			source = Make();
		exclusiveAudioSources.Add(source);
		return HandOut(source);
	}

	/// <summary>
	/// A source for the caller alone until it sets spent; then the pool shares it again.
	/// </summary>
	public ManagedAudioSource GetManagedIdle() {
		Refresh();
		AudioSource source = FindIdle();
		if (!source)
			source = Make();
		exclusiveAudioSources.Add(source);
		ManagedAudioSource managed = new ManagedAudioSource(HandOut(source));
		managedSources.Add(managed);
		return managed;
	}

	/// <summary>
	/// True when the pool is full and every shared source plays: a new sound would cut one off.
	/// </summary>
	public bool Busy() {
		Refresh();
		return !FindIdle() && SharedCount() >= maxSharedSources;
	}

	/// <summary>
	/// True when as many managed sources are out as the pool gives.
	/// </summary>
	public bool ManagedBusy() {
		Refresh();
		return managedSources.Count >= maxManagedSources;
	}

	/// <summary>
	/// The sources playing at the call, on this object and on the children the pool made, for a
	/// foreach or to step through by hand.
	/// </summary>
	public PlayingSources EachPlaying() {
		List<AudioSource> playing = new List<AudioSource>();
		foreach (AudioSource source in GetComponents<AudioSource>())
			if (source && source.isPlaying)
				playing.Add(source);
		foreach (AudioSource source in madeSources)
			if (source && source.gameObject != gameObject && source.isPlaying)
				playing.Add(source);
		return new PlayingSources(playing);
	}

	/// <summary>
	/// Removes the sources the pool made that are silent and shared, with their objects when
	/// they have their own.
	/// </summary>
	public void CleanIdleSources() {
		Refresh();
		for (int i = madeSources.Count - 1; i >= 0; --i) {
			AudioSource source = madeSources[i];
			if (source && (source.isPlaying || exclusiveAudioSources.Contains(source) || tempInitSources.Contains(source)))
				continue;
			madeSources.RemoveAt(i);
			if (!source)
				continue;
			if (source.gameObject != gameObject)
				Destroy(source.gameObject);
			else
				Destroy(source);
		}
	}

	public void LateUpdate() {
		if (!manualCleaning)
			CleanIdleSources();
	}

	/// <summary>
	/// Starts a new frame's list of handed out sources and takes back the spent managed ones.
	/// </summary>
	private void Refresh() {
		if (tempInitFrame != Time.frameCount) {
			tempInitSources.Clear();
			tempInitFrame = Time.frameCount;
		}
		for (int i = managedSources.Count - 1; i >= 0; --i) {
			ManagedAudioSource managed = managedSources[i];
			if (managed.spent || !managed.audioSource) {
				exclusiveAudioSources.Remove(managed.audioSource);
				managedSources.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// The shared sources, whether free or handed out this frame.
	/// </summary>
	private IEnumerable<AudioSource> SharedSources() {
		if (createGameObjects) {
			foreach (AudioSource source in madeSources)
				if (source && source.gameObject != gameObject && !exclusiveAudioSources.Contains(source))
					yield return source;
		} else {
			foreach (AudioSource source in GetComponents<AudioSource>())
				if (source && !exclusiveAudioSources.Contains(source))
					yield return source;
		}
	}

	private IEnumerable<AudioSource> FreeSources() {
		if (createGameObjects) {
			foreach (AudioSource source in SharedSources())
				if (!tempInitSources.Contains(source))
					yield return source;
		} else {
			foreach (AudioSource source in freeAudioSources)
				if (source)
					yield return source;
		}
	}

	private int SharedCount() {
		int count = 0;
		foreach (AudioSource source in SharedSources())
			++count;
		return count;
	}

	private AudioSource FindIdle() {
		foreach (AudioSource source in FreeSources())
			if (!source.isPlaying)
				return source;
		return null;
	}

	/// <summary>
	/// The free source with the highest priority number, the one that matters least.
	/// </summary>
	private AudioSource LeastImportant() {
		AudioSource least = null;
		foreach (AudioSource source in FreeSources())
			if (!least || source.priority > least.priority)
				least = source;
		return least;
	}

	/// <summary>
	/// A handed out source starts without the loop its last user may have left on it.
	/// </summary>
	private AudioSource HandOut(AudioSource source) {
		tempInitSources.Add(source);
		source.loop = false;
		return source;
	}

	private AudioSource Make() {
		AudioSource source;
		if (createGameObjects) {
			GameObject child = new GameObject("AudioSource");
			child.transform.parent = transform;
			child.transform.localPosition = Vector3.zero;
			source = child.AddComponent<AudioSource>();
		} else
			source = gameObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.ignoreListenerVolume = ignoreListenerVolume;
		madeSources.Add(source);

		// Listeners on this object get a meter on the new source's object.
		SoundMeterInfo info = null;
		foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>()) {
			IAudioSourcePoolListener listener = behaviour as IAudioSourcePoolListener;
			if (listener == null)
				continue;
			if (!info)
				info = source.GetComponent<SoundMeterInfo>();
			if (!info)
				info = source.gameObject.AddComponent<SoundMeterInfo>();
			listener.OnNewAudioSource(info);
		}
		return source;
	}

	/// <summary>
	/// The sources EachPlaying found, both a sequence and its own enumerator.
	/// </summary>
	public class PlayingSources : IEnumerable<AudioSource>, IEnumerator<AudioSource> {
		private List<AudioSource> sources;
		private int index = -1;

		public PlayingSources(List<AudioSource> sources) {
			this.sources = sources;
		}

		public AudioSource Current {
			get { return sources[index]; }
		}

		object IEnumerator.Current {
			get { return Current; }
		}

		public bool MoveNext() {
			return ++index < sources.Count;
		}

		public void Reset() {
			index = -1;
		}

		public void Dispose() {
		}

		public IEnumerator<AudioSource> GetEnumerator() {
			return this;
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return this;
		}
	}
}
