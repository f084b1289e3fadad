/*
 * Filters scene objects by build: at play time an object whose content or hardware filter misses
 * the current BuildConfig destroys itself, and in the editor an object with no content filter yet
 * gets flags derived from its buildTypeFilter.
 */
using System;
using UnityEngine;


[ExecuteInEditMode]
[Serializable]
public class BuildSpecificObject : MonoBehaviour {
	
	[SerializeField]
	private BuildMode buildTypeFilter;
	
	public ContentMode contentModeFilter;
	public HardwareMode hardwareModeFilter;
	
	/// <summary>
	/// Checks c's transform and then each parent in turn, stopping at the first BuildSpecificObject
	/// that is terminal; objects without the component are skipped.
	/// </summary>
	public static bool IsTerminalInHierarchy(Component c) {
		var t = c.transform;
		var script = t.GetComponent<BuildSpecificObject>();
		var terminal = script ? script.terminal : false;
		while (!terminal && t.parent)
		{
			t = t.parent;
			var nexScript = t.GetComponent<BuildSpecificObject>();
			terminal = nexScript ? nexScript.terminal : false;
		}
		return terminal;
	}
	
	/// <summary>
	/// True when either filter shares no bit with the current mode, so a filter still at zero
	/// always counts as terminal and both filters must match to keep the object.
	/// </summary>
	public bool terminal {
		get {
			return (
				(contentModeFilter & BuildConfig.contentMode) == 0
				||(hardwareModeFilter & BuildConfig.hardwareMode) == 0
			);
		}
	}
	
	public void Awake() {
		if (Application.isPlaying) {
			if (terminal) Destroy(gameObject);
		} else if (contentModeFilter == 0) {
			var contentLabel = string.Empty;
			var hardwareLabel = string.Empty;
	
			if ((buildTypeFilter & BuildMode.Alpha) != 0) {
				contentModeFilter |= ContentMode.Alpha;
				contentLabel += "Alpha, ";
			}
			
			if ((buildTypeFilter & BuildMode.PC) != 0) {
				contentModeFilter |= ContentMode.FullVersion;
				contentLabel += "FullVersion, ";
			}
			
			if ((buildTypeFilter & BuildMode.PCDemo) != 0) {
				contentModeFilter |= ContentMode.DemoForHome | ContentMode.DemoForExpo;
				contentLabel += "DemoForHome, DemoForExpo, ";
			}
			
			if ((buildTypeFilter & BuildMode.PressBuild) != 0) {
				contentModeFilter |= ContentMode.PressBuild;
				contentLabel += "PressBuild";
			}
			
			hardwareModeFilter = BuildConfig.allHardwareModes;
			hardwareLabel = "All Hardware";
			if (buildTypeFilter == BuildMode.WiiU) {
				hardwareModeFilter = HardwareMode.WiiU;
				hardwareLabel = "WiiU";
			}
			
			Debug.Log("Upgrading "+gameObject.name+" to ("+contentLabel+") ("+hardwareLabel+")", this);
		}
	}
}
