using System;

/// <summary>
/// The settings shared by the sound groups that play without fading.
/// </summary>
[Serializable]
public class SoundGroup
{
	public SoundGroupConfig config = new SoundGroupConfig();
}
