using UnityEngine;
using System;

/// <summary>
/// The fight's second music track: the boss fades it in as it wakes and stops it when the fight is
/// reset. The track, its fades and its controller are the ambience trigger's.
/// </summary>
[Serializable]
public class OrbSecondaryMusicTrigger : MonoBehaviour {
	public AmbienceTrigger secondaryMusic;

	public void FadeInSecondaryMusic() {
		secondaryMusic.TrigStart(false);
	}

	public void StopSecondaryMusic() {
		secondaryMusic.TrigStop(false);
	}
}
