using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays its target animations forward while a player is inside and back when the last one leaves
/// or dies, like AnimationAreaCompound for a single box. The IAnimationAreaListeners on this object
/// and on the targets hear about it: StartAnimation when the targets start from rest, then
/// ForwardAnimation or BackwardAnimation for the direction. The animations tell of their ends
/// through an AnimationAreaEnder calling End or EndStop.
/// </summary>
[Serializable]
public class AnimationArea : BasicPlayerArea
{
	public Animation[] targets = new Animation[0];

	List<IAnimationAreaListener> listeners = new List<IAnimationAreaListener>();
	bool forward;

	public override void Awake () {
		base.Awake();
		AddListeners(gameObject);
		foreach (Animation target in targets)
			AddListeners(target.gameObject);
	}

	void AddListeners (GameObject go) {
		foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
			if (script is IAnimationAreaListener && !listeners.Contains((IAnimationAreaListener)script))
				listeners.Add((IAnimationAreaListener)script);
	}

	public override void OnFirstPlayerEnter () {
		Run(true);
	}

	public override void OnLastPlayerEscaped () {
		Run(false);
	}

	public override void OnLastPlayerDead () {
		Run(false);
	}

	/// <summary>
	/// A clip already running turns around where it stands; a stopped clip runs forward from its
	/// start or back from its end.
	/// </summary>
	void Run (bool forward) {
		this.forward = forward;
		bool fromRest = true;
		foreach (Animation target in targets) {
			AnimationState state = target[target.clip.name];
			float time = target.isPlaying ? state.time : (forward ? 0 : target.clip.length);
			if (target.isPlaying) fromRest = false;
			target.Play();
			state.speed = forward ? 1 : -1;
			state.time = time;
		}
		foreach (IAnimationAreaListener l in listeners) {
			if (fromRest) l.StartAnimation();
			if (forward) l.ForwardAnimation();
			else l.BackwardAnimation();
		}
	}

	/// <summary>
	/// The targets reached the end of the way they run: the far end going forward, the start going
	/// back.
	/// </summary>
	public void End () {
		foreach (IAnimationAreaListener l in listeners) {
			if (forward) l.EndAnimation();
			else l.EndBackwardAnimation();
		}
	}

	/// <summary>
	/// As End, and the targets are stopped there.
	/// </summary>
	public void EndStop () {
		foreach (Animation target in targets)
			target.Stop();
		End();
	}
}
