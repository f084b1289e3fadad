/*
 * A ScriptableObject asset holding the default cross-fade duration and the ambience database,
 * loaded from Resources through the static config property and cached after that.
 */
using System;
using UnityEngine;
using Boo.Lang;
[System.Serializable]
public class AmbienceConfig : ScriptableObject
{
	[NonSerialized]
	private static AmbienceConfig ambienceConfig;
	public float crossFadeDefaultDuration;
	public AmbienceDatabase database;
	public AmbienceConfig()
	{
		crossFadeDefaultDuration = 2f;
		database = new AmbienceDatabase();
	}

	public static AmbienceConfig config {
		get {
			// Loads only while the cache is null, so a missing asset is looked up again on every
			// access.
			if (ambienceConfig == null) ambienceConfig = (AmbienceConfig)Resources.Load("Standard/AmbienceConfig", typeof(AmbienceConfig));
			return ambienceConfig;
		}
	}
}
