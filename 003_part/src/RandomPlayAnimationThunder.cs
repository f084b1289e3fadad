/*
 * Plays the thunder sound on an idle pooled AudioSource whenever RandomPlayAnimation on the same
 * object reports a play.
 */
using System;

using UnityEngine;

[Serializable]
public class RandomPlayAnimationThunder : MonoBehaviour, IRandomPlayAnimationListener
{
    private AudioSourcePool audioSources;
    private NatureSounds localSoundConfig;

    public void Awake()
    {
        audioSources = GetComponent<AudioSourcePool>();
        localSoundConfig = SoundConfig.config.nature;
    }

    public void OnAnimationPlayed()
    {
        SoundConfig.play(audioSources.GetIdle(), localSoundConfig.thunder, SoundPriority.Default);
    }
}
