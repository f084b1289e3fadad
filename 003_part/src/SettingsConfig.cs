using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The player's settings: settings.yaml in BuildConfig.savePath, as "key: value" lines (the custom
/// controls comma separated). Without a file, or for a key the file lacks, the defaults hold: full
/// volumes, the screen as it runs, the best lights, the Standard controller set and the input
/// class's custom keys. Load reads the file and calls back at once; the saves change one setting
/// and write the file.
/// </summary>
public static class SettingsConfig
{
	public static void Load(Action<SettingsConfigState> callback) {
		callback(Read());
	}

	/// <summary>
	/// The settings file as it stands, or the defaults' text when there is none.
	/// </summary>
	public static string ReadYaml() {
		return File.Exists(path) ? File.ReadAllText(path) : ToYaml(Defaults());
	}

	/// <summary>
	/// The saved custom controller set.
	/// </summary>
	public static int[] GetKeyBindings() {
		return Read().customControls;
	}

	/// <summary>
	/// The index in Screen.resolutions of the same size, else of the nearest one.
	/// </summary>
	public static int BestMatchingResolutionIndex(int width, int height) {
		Resolution[] resolutions = Screen.resolutions;
		int best = 0;
		int bestDistance = int.MaxValue;
		for (int i = 0; i < resolutions.Length; i++) {
			int distance = Mathf.Abs(resolutions[i].width - width) + Mathf.Abs(resolutions[i].height - height);
			if (distance < bestDistance) {
				best = i;
				bestDistance = distance;
			}
		}
		return best;
	}

	/// <summary>
	/// Resolution, full screen, vSync and the light level (pixel lights: 4 for best, 2 for better,
	/// none for good).
	/// </summary>
	public static void ApplyGraphicsSettings() {
		SettingsConfigState s = Read();
		Screen.SetResolution(s.resolutionWidth, s.resolutionHeight, s.isFullScreen);
		QualitySettings.vSyncCount = s.vSync ? 1 : 0;
		QualitySettings.pixelLightCount = s.lightLevel == 0 ? 4 : s.lightLevel == 1 ? 2 : 0;
	}

	/// <summary>
	/// Volumes, controls and language. The master volume scales the others: effects through the
	/// listener, ambience and music through their controllers, whose sources ignore the listener.
	/// The input class restores its controller set and custom keys here, which is how it gets them
	/// at start-up.
	/// </summary>
	public static void ApplyOtherSettings() {
		SettingsConfigState s = Read();
		float master = s.volume / 100f;
		AudioListener.volume = master * s.fxVolume / 100f;
		AmbienceController.ambienceVolume = master * s.ambienceVolume / 100f;
		AmbienceController.musicVolume = master * s.musicVolume / 100f;
		TeslagradInput.Awake();
		TeslagradInput.ChangeControllerSetTo(TeslagradInput.currentControllerSet);
		T.customLanguage = s.customLanguage;
	}

	/// <summary>
	/// Saves the graphics page and applies it.
	/// </summary>
	public static void SaveGraphicsSettings(int width, int height, bool fullScreen, int lightLevel, bool vSync) {
		Change((s) => {
			s.resolutionWidth = width;
			s.resolutionHeight = height;
			s.isFullScreen = fullScreen;
			s.lightLevel = lightLevel;
			s.vSync = vSync;
		});
		ApplyGraphicsSettings();
	}

	public static int GetMaxTimeMultiplier() {
		return Read().maxTimeMultiplier;
	}

	public static void SaveControlChoice(int controllerSet) {
		Change((s) => s.controllerChoice = (ControllerSet)controllerSet);
	}

	public static void SaveCustomControls(int[] bindings) {
		Change((s) => s.customControls = bindings);
	}

	public static void SaveVolume(int volume) {
		Change((s) => s.volume = volume);
	}

	public static void SaveFxVolume(int volume) {
		Change((s) => s.fxVolume = volume);
	}

	public static void SaveAmbienceVolume(int volume) {
		Change((s) => s.ambienceVolume = volume);
	}

	public static void SaveMusicVolume(int volume) {
		Change((s) => s.musicVolume = volume);
	}

	public static void SaveCustomLanguage(string language) {
		Change((s) => s.customLanguage = language);
	}

	static string path {
		get { return Path.Combine(BuildConfig.savePath, "settings.yaml"); }
	}

	static SettingsConfigState Defaults() {
		SettingsConfigState s = new SettingsConfigState();
		Resolution screen = Screen.currentResolution;
		s.resolutionWidth = screen.width;
		s.resolutionHeight = screen.height;
		s.isFullScreen = Screen.fullScreen;
		s.vSync = QualitySettings.vSyncCount > 0;
		s.lightLevel = 0;
		s.volume = 100;
		s.fxVolume = 100;
		s.ambienceVolume = 100;
		s.musicVolume = 100;
		s.customLanguage = string.Empty;
		s.controllerChoice = ControllerSet.Standard;
		s.customControls = TeslagradInput.customKeyBindings.ToIntArray();
		s.maxTimeMultiplier = 1;
		return s;
	}

	static void Change(Action<SettingsConfigState> change) {
		SettingsConfigState s = Read();
		change(s);
		File.WriteAllText(path, ToYaml(s));
	}

	static SettingsConfigState Read() {
		SettingsConfigState s = Defaults();
		if (!File.Exists(path)) return s;
		foreach (KeyValuePair<string, string> field in SavedGame.Fields(File.ReadAllText(path))) {
			string v = field.Value;
			switch (field.Key) {
			case "resolutionWidth": s.resolutionWidth = Int(v); break;
			case "resolutionHeight": s.resolutionHeight = Int(v); break;
			case "isFullScreen": s.isFullScreen = bool.Parse(v); break;
			case "vSync": s.vSync = bool.Parse(v); break;
			case "lightLevel": s.lightLevel = Int(v); break;
			case "volume": s.volume = Int(v); break;
			case "fxVolume": s.fxVolume = Int(v); break;
			case "ambienceVolume": s.ambienceVolume = Int(v); break;
			case "musicVolume": s.musicVolume = Int(v); break;
			case "customLanguage": s.customLanguage = v; break;
			case "controllerChoice": s.controllerChoice = (ControllerSet)Enum.Parse(typeof(ControllerSet), v); break;
			case "customControls": s.customControls = Ints(v); break;
			case "maxTimeMultiplier": s.maxTimeMultiplier = Int(v); break;
			}
		}
		return s;
	}

	static string ToYaml(SettingsConfigState s) {
		StringBuilder text = new StringBuilder();
		text.Append("resolutionWidth: ").Append(s.resolutionWidth).Append('\n');
		text.Append("resolutionHeight: ").Append(s.resolutionHeight).Append('\n');
		text.Append("isFullScreen: ").Append(s.isFullScreen ? "true" : "false").Append('\n');
		text.Append("vSync: ").Append(s.vSync ? "true" : "false").Append('\n');
		text.Append("lightLevel: ").Append(s.lightLevel).Append('\n');
		text.Append("volume: ").Append(s.volume).Append('\n');
		text.Append("fxVolume: ").Append(s.fxVolume).Append('\n');
		text.Append("ambienceVolume: ").Append(s.ambienceVolume).Append('\n');
		text.Append("musicVolume: ").Append(s.musicVolume).Append('\n');
		text.Append("customLanguage: ").Append(s.customLanguage).Append('\n');
		text.Append("controllerChoice: ").Append(s.controllerChoice).Append('\n');
		text.Append("customControls: ").Append(string.Join(", ", Array.ConvertAll(s.customControls, (k) => k.ToString(CultureInfo.InvariantCulture)))).Append('\n');
		text.Append("maxTimeMultiplier: ").Append(s.maxTimeMultiplier).Append('\n');
		return text.ToString();
	}

	static int Int(string text) {
		return int.Parse(text, CultureInfo.InvariantCulture);
	}

	static int[] Ints(string text) {
		List<int> items = new List<int>();
		foreach (string item in text.Split(','))
			if (item.Trim().Length > 0) items.Add(Int(item.Trim()));
		return items.ToArray();
	}
}
