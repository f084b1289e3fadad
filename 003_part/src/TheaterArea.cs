/*
 * A watch area that, on the first player entry, pushes a button on its listeners at most once per
 * animation length. It ends the watch after that time. Each listener is called at once or after
 * its own delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TheaterAreaListener {
	
	public MonoBehaviour listener;
	public float delay;
	
	public TheaterAreaListener(MonoBehaviour l, float d) {
		listener = l;
		delay = d;
	}

}

[Serializable]
public class TheaterArea : WatchArea {
	
	public Animation mainAnimation;
	
	public List<TheaterAreaListener> listeners;
	
	private float duration;
	private float readyTime = 0;
	
	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor; it appends to the list
	/// rather than clearing it.
	/// </summary>
	public void Reset () {
		foreach (MonoBehaviour item in GetComponents<MonoBehaviour>()) {
			if (item is IPBListener) listeners.Add(new TheaterAreaListener(item, 0));
		}
	}
	
	/// <summary>
	/// Replaces the base Awake, so no parent compound is looked up here. Example: a 3 s clip gives
	/// a duration of 3.5 s.
	/// </summary>
	public override void Awake () {
		duration = mainAnimation[mainAnimation.clip.name].length + 0.5f;
	}
	
	public override void OnFirstPlayerEnter () {
		Player player = Player.player;
	
		if (player) {
			// The watch end is scheduled only when Play accepts the push, but the watch zone is
			// entered either way.
			if (Play()) StartCoroutine(Deactivate(duration));
			base.OnFirstPlayerEnter();
		}
	}

	public IEnumerator Deactivate (float delay) {
		yield return new WaitForSeconds(delay);
		// Calls WatchArea's escape handling to leave the watch zone once the show's time is up.
		base.OnLastPlayerEscaped();
	}

	public bool Play () {
		// Example: after a push at 10 s with a duration of 3.5 s, pushes before 13.5 s are
		// refused.
		if (Time.time > readyTime) {
			readyTime = Time.time + duration;
			PushButton();
			return true;
		}
		return false;
	}
	
	public void PushButton () {
		foreach (TheaterAreaListener l in listeners) {
			if (l.delay <= 0) {
				(l.listener as IPBListener).OnPushButton();
			} else {
				StartCoroutine(WaitAndPushButton(l.delay, l.listener as IPBListener));
			}
		}
	}
	
	public IEnumerator WaitAndPushButton (float t, IPBListener l) {
		yield return new WaitForSeconds(t);
		l.OnPushButton();
	}
}
