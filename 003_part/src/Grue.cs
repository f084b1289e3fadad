/*
 * Predator whose Awake switches the sound set to the grue entries.
 */
using System;
using UnityEngine;

[Serializable]
public class Grue : Predator
{
	public override void Awake ()
	{
		base.Awake();
		localSoundConfig = SoundConfig.config.grue;
	}
}
