using System;
using UnityEngine;

/// <summary>
/// The player's settings as SettingsConfig reads and writes them. Volumes run from 0 to 100; the
/// light level is 0 (best), 1 (better) or 2 (good).
/// </summary>
[Serializable]
public class SettingsConfigState
{
	public int resolutionWidth;
	public int resolutionHeight;
	public bool isFullScreen;
	public bool vSync;
	public int lightLevel;

	public int volume;
	public int fxVolume;
	public int ambienceVolume;
	public int musicVolume;

	/// <summary>
	/// The chosen language's asset name; empty lets T pick the system language.
	/// </summary>
	public string customLanguage;

	public ControllerSet controllerChoice;
	/// <summary>
	/// The custom controller set, as KeyBindings.ToIntArray gives it.
	/// </summary>
	public int[] customControls;

	/// <summary>
	/// The fastest time multiplier a new game may be started with; 1 offers no choice.
	/// </summary>
	public int maxTimeMultiplier;
}
