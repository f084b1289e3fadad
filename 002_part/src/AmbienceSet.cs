using UnityEngine;
using System;

[Serializable]
public class AmbienceSet {
	public string name;
	public AmbienceClassification classification;
	public AudioClip clip;
	/// <summary>
	/// Stored as given, without any clamping.
	/// </summary>
	public float defaultVolume;
	
	/// <summary>
	/// The argument order differs from the field order: clip, classification, volume, name.
	/// </summary>
	public AmbienceSet(AudioClip s, AmbienceClassification c, float v, string n) {
		defaultVolume = v;
		classification = c;
		clip = s;
		name = n;
	}
}
