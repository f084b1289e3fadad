using System;

/// <summary>
/// The settings shared by the sound groups SoundConfig can fade in and out.
/// </summary>
[Serializable]
public class SoundGroupFadeAble
{
	public SoundGroupFadeAbleConfig config = new SoundGroupFadeAbleConfig();
}
