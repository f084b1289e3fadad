/*
 * Per-group sound set and live state for ChargeSoundEmitter: receive, maintain and loose sounds,
 * current volume and pitch, and flags.
 */
using UnityEngine;
using System;

[Serializable]
public class ChargeMaintainGroup : object {
	public SoundGroupPolarized receive;
	public SoundGroupPolarized maintain;
	public SoundGroupPolarized loose;
	public bool affectedByAttractor;
	public float volume = 0.0f;
	public float pitch = 0.0f;
	public bool ignoreNextReceive;
	public bool active;
}
