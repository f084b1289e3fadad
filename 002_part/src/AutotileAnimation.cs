using System;
using UnityEngine;

/// <summary>
/// An autotile whose tiles play the frames of an animation set of AutotileConfig, named by
/// tilesetKey. The set is looked up by key each time, so changing the key switches the frames at
/// once; the material is the caller's to set (StaffBeam sets the set's material).
/// </summary>
[Serializable]
public class AutotileAnimation : AutotileBase {
	public string tilesetKey;

	private float startTime;
	private int shownFrame;

	private AutotileConfig.AnimationSet animationSet {
		get {
			AutotileConfig.AnimationSet set = null;
			if (!string.IsNullOrEmpty(tilesetKey))
				AutotileConfig.config.animationSets.TryGetValue(tilesetKey, out set);
			return set;
		}
	}

	protected override int frameCount {
		get {
			var set = animationSet;
			return set != null ? Mathf.Max(1, set.frames) : 1;
		}
	}

	/// <summary>
	/// Frames run from Reset at the set's framesPerSecond and wrap around.
	/// </summary>
	protected override int frame {
		get {
			var set = animationSet;
			if (set == null || set.framesPerSecond <= 0f)
				return 0;
			return (int)((Time.time - startTime) * set.framesPerSecond) % frameCount;
		}
	}

	/// <summary>
	/// Starts the animation over from its first frame and builds the mesh anew.
	/// </summary>
	public override void Reset() {
		startTime = Time.time;
		shownFrame = 0;
		base.Reset();
	}

	public override void Update() {
		Refresh();
		int f = frame;
		if (f != shownFrame) {
			shownFrame = f;
			RewriteUVsHack();
		}
	}

	/// <summary>
	/// Writes the current frame's UVs into the mesh now rather than at the next frame change, for
	/// a piece that was just moved or shown again.
	/// </summary>
	public void RewriteUVsHack() {
		shownFrame = frame;
		WriteUVs();
	}
}
