/*
 * Plays the background machine sound from the shared config on an idle pooled source. Awake fills
 * both fields, and PlaySound depends on them.
 */
using UnityEngine;

[System.Serializable]
public class NicoMachineSoundLink : MonoBehaviour {
    public ObjectSounds localSoundConfig;
    public AudioSourcePool audioSources;
    #region Unity Callbacks

    public void Awake() {
        // Overwrites any inspector value with the global config's other group.
        localSoundConfig = SoundConfig.config.other;
        audioSources = GetComponent<AudioSourcePool>();
    }

    //=========================================
    public void PlaySound() {
        SoundConfig.play(audioSources.GetIdle(), localSoundConfig.olegBackgroundMachine, SoundPriority.Default);
    }
    #endregion
}
