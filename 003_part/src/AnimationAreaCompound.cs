/*
 * Drives a set of Animation components from compound-area events. The first player entering plays
 * each clip forward, and the last player leaving or dying plays it backward from where it stands.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationAreaCompound : PlayerAreaCompound {

	public Animation[] targets = new Animation[0];

	public override void OnFirstPlayerEnter () {
		foreach (Animation target in targets) {
			if (!target.isPlaying) target.Play();
			target[target.clip.name].speed = 1;
		}
	}

	public override void OnLastPlayerEscaped () {
		Reverse();
	}

	public override void OnLastPlayerDead () {
		Reverse();
	}

	public void Reverse () {
		foreach (Animation target in targets) {
			// A stopped clip is treated as finished, so reversing starts from its end; a playing
			// clip reverses from its current time.
			float time = !target.isPlaying ? target.clip.length : target[target.clip.name].time;
			target.Play();
			target[target.clip.name].speed = -1;
			target[target.clip.name].time = time;
		}
	}
}
