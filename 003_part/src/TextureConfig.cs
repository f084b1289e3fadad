using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The BasicAttractor materials by the attractor's size in whole units, keyed "WxH" (e.g. "2x3").
/// The asset stores two lists of the same length, sizes[i] naming sets[i].
/// </summary>
[Serializable]
public class TextureConfig : ScriptableObject
{
	[NonSerialized]
	static TextureConfig textureConfig;

	public List<string> sizes = new List<string>();
	public List<BasicAttractorTextureSet> sets = new List<BasicAttractorTextureSet>();

	[NonSerialized]
	Dictionary<string, BasicAttractorTextureSet> _database;

	/// <summary>
	/// Built from the lists on first use.
	/// </summary>
	public Dictionary<string, BasicAttractorTextureSet> database {
		get {
			if (_database == null) {
				_database = new Dictionary<string, BasicAttractorTextureSet>();
				for (int i = 0; i < sizes.Count && i < sets.Count; i++)
					_database[sizes[i]] = sets[i];
			}
			return _database;
		}
	}

	/// <summary>
	/// Loaded once from Resources and cached; stays null if the asset is missing.
	/// </summary>
	public static TextureConfig config {
		get {
			if (!textureConfig)
				textureConfig = (TextureConfig)Resources.Load("Standard/TextureConfig", typeof(TextureConfig));
			return textureConfig;
		}
	}
}
