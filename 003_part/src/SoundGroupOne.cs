/*
 * A sound group of a single clip, held in sound.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundGroupOne : SoundGroup
{
	public AudioClip sound;
}
