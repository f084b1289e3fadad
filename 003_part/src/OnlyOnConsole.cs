/*
 * Runs in edit mode as well as play mode. In play mode it destroys its GameObject on PC hardware.
 * In the editor it replaces itself with a BuildSpecificObject filtered to WiiU across all content
 * modes, logs the swap, and removes itself at once.
 */
using System;
using System.Text;
using Boo.Lang;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class OnlyOnConsole : MonoBehaviour
{
	bool selfDestruct;

	public void Awake ()
	{
		if (Application.isPlaying) {
			if (BuildConfig.hardwareMode == HardwareMode.PC)
				UnityEngine.Object.Destroy (gameObject);
		} else {
			BuildSpecificObject buildSpecificObject = gameObject.AddComponent<BuildSpecificObject> ();
			buildSpecificObject.contentModeFilter = BuildConfig.allContentModes;
			buildSpecificObject.hardwareModeFilter = HardwareMode.WiiU;
			Debug.Log (new StringBuilder ().Append ("Destroying ").Append (gameObject.name).Append (" OnlyOnConsole, inserting equivalent BuildSpecificObject").ToString (), buildSpecificObject);
			UnityEngine.Object.DestroyImmediate (this);
		}
	}
}
