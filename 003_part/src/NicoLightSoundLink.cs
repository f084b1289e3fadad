/*
 * Plays the Nikolai lightOn sound on an idle source from this object's pool. Awake caches the
 * config and the pool, so PlaySound works only after Awake.
 */
using UnityEngine;

[System.Serializable]
public class NicoLightSoundLink : MonoBehaviour {
    public NikolaiSounds localSoundConfig;
    public AudioSourcePool audioSources;
    #region Unity Callbacks

    public void Awake() {
        // Taken from the global sound config at Awake, so any value set in the inspector is
        // replaced.
        localSoundConfig = SoundConfig.config.bosses.nikolai;
        audioSources = GetComponent<AudioSourcePool>();
    }

    //=========================================
    public void PlaySound() {
        SoundConfig.play(audioSources.GetIdle(), localSoundConfig.lightOn, SoundPriority.Default);
    }
    #endregion
}
