/*
 * Holds the version string shown to testers, loaded on first use from Resources and cached in a
 * static field.
 */
using System;
using UnityEngine;

[Serializable]
public class VersionConfig : ScriptableObject
{
	[NonSerialized]
	static VersionConfig versionConfig;

	/// <summary>
	/// The version shown to testers.
	/// </summary>
	public string publicVersion;

	public static VersionConfig config {
		get {
			// Unity's null test also counts a destroyed asset, so it is loaded again.
			if (!versionConfig)
				versionConfig = (VersionConfig)Resources.Load("Standard/VersionConfig", typeof(VersionConfig));
			return versionConfig;
		}
	}
}
