/*
 * Gives subclasses a coroutine that waits a number of seconds of real time, checked each frame
 * against Time.realtimeSinceStartup, so the time scale does not stretch it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class RealtimeMonoBehaviour : MonoBehaviour
{
	public RealtimeMonoBehaviour ()
	{
	}

	public Coroutine WaitForRealtime (float s)
	{
		return StartCoroutine (__WaitForRealtime (s));
	}

	public IEnumerator __WaitForRealtime (float s)
	{
		float end = Time.realtimeSinceStartup + s;
		while (Time.realtimeSinceStartup < end)
			yield return null;
	}
}
