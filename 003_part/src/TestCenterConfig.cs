using System;
using UnityEngine;

/// <summary>
/// Switches for testing in the editor.
/// </summary>
[Serializable]
public class TestCenterConfig : ScriptableObject
{
	[NonSerialized]
	static TestCenterConfig testCenterConfig;

	/// <summary>
	/// A respawned player ignores kill zones.
	/// </summary>
	public bool invincible;

	/// <summary>
	/// Loaded once from Resources and cached; stays null if the asset is missing.
	/// </summary>
	public static TestCenterConfig config {
		get {
			if (!testCenterConfig)
				testCenterConfig = (TestCenterConfig)Resources.Load("Editor/TestCenterConfig", typeof(TestCenterConfig));
			return testCenterConfig;
		}
	}
}
