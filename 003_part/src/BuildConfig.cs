/*
 * Exposes build-wide settings as static properties backed by one BuildConfig asset, loaded lazily
 * from Resources at Editor/BuildConfig. Every property that reads or sets the content mode calls
 * LoadConfig first. The hardware mode is fixed to PC and is not read from the asset.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class BuildConfig : ScriptableObject
{
	[NonSerialized]
	static BuildConfig config;

	public ContentMode _contentMode;

	public static HardwareMode allHardwareModes {
		get {
			return HardwareMode.PC | HardwareMode.WiiU | HardwareMode.Mobile | HardwareMode.TegraNote | HardwareMode.Tegra3;
		}
	}

	public static ContentMode allContentModes {
		get {
			return ContentMode.Home | ContentMode.Expo | ContentMode.DemoForHome | ContentMode.DemoForExpo | ContentMode.Alpha;
		}
	}

	public static string savePath {
		get {
			return Application.persistentDataPath;
		}
	}

	public static HardwareMode hardwareMode {
		get {
			return HardwareMode.PC;
		}
	}

	public static bool testing {
		get {
			LoadConfig ();
			// Testing is also true in any debug build or in the editor, whatever the content mode
			// is.
			return config._contentMode == ContentMode.Alpha || Debug.isDebugBuild || Application.isEditor;
		}
	}

	public static bool demo {
		get {
			LoadConfig ();
			return config._contentMode == ContentMode.DemoForExpo || config._contentMode == ContentMode.DemoForHome;
		}
	}

	public static ContentMode contentMode {
		get {
			LoadConfig ();
			return config._contentMode;
		}
		set {
			LoadConfig ();
			config._contentMode = value;
		}
	}

	private static void LoadConfig ()
	{
		// Unity's bool test on Object also treats a destroyed asset as missing, so the asset is
		// loaded again then.
		if (!config)
			config = (BuildConfig)Resources.Load ("Editor/BuildConfig", typeof (BuildConfig));
	}
}
