using System;
using UnityEngine;

/// <summary>
/// A polarized group with a clip for the neutral state as well.
/// </summary>
[Serializable]
public class SoundGroupTriPolarized : SoundGroupPolarized
{
	public AudioClip neutral;
}
