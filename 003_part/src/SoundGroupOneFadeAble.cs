/*
 * A fadeable sound group of a single clip, held in sound.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundGroupOneFadeAble : SoundGroupFadeAble
{
	public AudioClip sound;
}
