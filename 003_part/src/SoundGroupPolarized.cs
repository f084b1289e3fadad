using System;
using UnityEngine;

/// <summary>
/// One clip for each charge: SoundConfig.play picks the one matching the charge it is given.
/// </summary>
[Serializable]
public class SoundGroupPolarized : SoundGroup
{
	public AudioClip positive;
	public AudioClip negative;
}
