using System;

/// <summary>
/// A sound group's settings plus the seconds SoundConfig.fade_in and fade_out take.
/// </summary>
[Serializable]
public class SoundGroupFadeAbleConfig : SoundGroupConfig
{
	public float fadeInTime;
	public float fadeOutTime;
}
