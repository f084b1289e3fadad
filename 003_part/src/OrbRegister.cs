/*
 * Maps each Orb value to a texture and an achievement name through a shared OrbRegister asset,
 * loaded lazily from Resources at Standard/OrbRegister. The constructor sizes both arrays to the
 * number of Orb values, and each lookup indexes the entries array by the orb's integer value.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class OrbRegisterEntry
{
	public string achievementName;

	public Texture2D texture;
}

[Serializable]
public class OrbRegister : ScriptableObject
{
	[NonSerialized]
	static OrbRegister _instance;

	public Texture2D[] textures;

	public OrbRegisterEntry[] entries;

	public OrbRegister ()
	{
		textures = new Texture2D[Enum.GetValues (typeof (Orb)).Length];
		entries = new OrbRegisterEntry[Enum.GetValues (typeof (Orb)).Length];
	}

	public static void Load ()
	{
		if (!_instance)
			_instance = (OrbRegister)Resources.Load ("Standard/OrbRegister", typeof (OrbRegister));
	}

	public static Texture2D GetTexture (Orb orb)
	{
		OrbRegisterEntry[] orbEntries = instance.entries;
		// NormalizeArrayIndex is Boo's indexing rule, under which a negative index counts back
		// from the end of the array.
		return orbEntries [RuntimeServices.NormalizeArrayIndex (orbEntries, (int)orb)].texture;
	}

	public static string GetAchievement (Orb orb)
	{
		OrbRegisterEntry[] orbEntries = instance.entries;
		return orbEntries [RuntimeServices.NormalizeArrayIndex (orbEntries, (int)orb)].achievementName;
	}

	static OrbRegister instance {
		get {
			if (!_instance)
				_instance = (OrbRegister)Resources.Load ("Standard/OrbRegister", typeof (OrbRegister));
			return _instance;
		}
	}
}
