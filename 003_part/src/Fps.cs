/*
 * Measures the call rates of Update and FixedUpdate on a component that the reader property
 * creates on a new GameObject when none exists. The two callbacks count calls. Once per frame, the
 * Start coroutine checks whether a new half-second window of real time has begun, and if so it
 * converts each count to a per-second rate and resets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class Fps : MonoBehaviour
{
	[NonSerialized]
	static Fps _reader;

	[NonSerialized]
	static float frameSize = 0.5f;

	float _update_fps;

	float _fixed_update_fps;

	int frame;

	int update_count;

	int fixedupdate_count;

	public static Fps reader {
		get {
			if (!_reader) {
				GameObject gameObject = new GameObject ("[Fps reader]");
				_reader = gameObject.AddComponent<Fps> ();
			}
			return _reader;
		}
	}

	public static float update_fps {
		get {
			return reader._update_fps;
		}
	}

	public static float fixed_update_fps {
		get {
			return reader._fixed_update_fps;
		}
	}

	public IEnumerator Start ()
	{
		while (true) {
			int currentFrame = checked ((int)(Time.realtimeSinceStartup / frameSize));
			if (frame != currentFrame) {
				frame = currentFrame;
				// For example, 30 updates in a 0.5 second window give 60.
				_update_fps = (float)update_count / frameSize;
				update_count = 0;
				_fixed_update_fps = (float)fixedupdate_count / frameSize;
				fixedupdate_count = 0;
			}
			yield return null;
		}
	}

	public void Update ()
	{
		update_count = checked (update_count + 1);
	}

	public void FixedUpdate ()
	{
		fixedupdate_count = checked (fixedupdate_count + 1);
	}
}
