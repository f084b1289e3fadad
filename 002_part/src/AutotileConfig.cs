using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The autotile animation sets by key (the staff beam's start, beam, end and splash for each
/// charge), each with its material and frames.
/// </summary>
[Serializable]
public class AutotileConfig : ScriptableObject
{
	[NonSerialized]
	static AutotileConfig ac;

	public AnimationSetDatabase animationSets = new AnimationSetDatabase();

	/// <summary>
	/// Loaded lazily once from Resources and cached; null if the asset is missing.
	/// </summary>
	public static AutotileConfig config {
		get {
			if (!ac)
				ac = (AutotileConfig)Resources.Load ("Standard/AutotileConfig", typeof (AutotileConfig));
			return ac;
		}
	}

	/// <summary>
	/// A material holding frames 3 x 3 tilesets side by side, played at framesPerSecond (0: a
	/// still first frame).
	/// </summary>
	[Serializable]
	public class AnimationSet
	{
		public string key;
		public Material material;
		public int frames = 1;
		public float framesPerSecond;
	}

	/// <summary>
	/// The sets in a list the asset can store, found by their key.
	/// </summary>
	[Serializable]
	public class AnimationSetDatabase
	{
		public List<AnimationSet> sets = new List<AnimationSet>();

		/// <summary>
		/// Throws KeyNotFoundException for a key that is not there.
		/// </summary>
		public AnimationSet this[string key] {
			get {
				AnimationSet set;
				if (!TryGetValue(key, out set))
					throw new KeyNotFoundException(key);
				return set;
			}
		}

		public bool TryGetValue(string key, out AnimationSet set)
		{
			set = sets.Find(s => s.key == key);
			return set != null;
		}
	}
}
