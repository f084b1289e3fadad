using System;
using UnityEngine;

/// <summary>
/// Clips played in turn; current is the index of the clip played last.
/// </summary>
[Serializable]
public class SoundGroupMany : SoundGroup
{
	public AudioClip[] sound = new AudioClip[0];
	public int current;
}
