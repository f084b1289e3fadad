/*
 * Serializable holder for a list of enabled scene names, which starts empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BuildModeSettings
{
	public List<string> enabledScenes;

	public BuildModeSettings ()
	{
		enabledScenes = new List<string> ();
	}
}
