/*
 * Enumerates the AudioSource components on this GameObject that are in neither
 * exclusiveAudioSources nor tempInitSources. GetComponents runs again on each enumeration, so
 * sources added later are included.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public interface IAudioSourcePoolListener {
    void OnNewAudioSource(SoundMeterInfo info);
}

[Serializable]
public partial class AudioSourcePool : MonoBehaviour {
    public IEnumerable<AudioSource> freeAudioSources {
        get {
            foreach (AudioSource source in GetComponents<AudioSource>())
                if (!exclusiveAudioSources.Contains(source) && !tempInitSources.Contains(source))
                    yield return source;
        }
    }
}
