/*
 * Holding 0, 1 or 2 runs a sound test at one of three priorities: 0, one below
 * SoundPriority.PlayerPriority, or one above it. Update picks the priority and starts the Sounds
 * coroutine. Sounds takes an idle source from the AudioSourcePool on this object and plays the
 * test sound once per second for 32 rounds. It then destroys this object's children. The shared
 * testing flag lets only one run go at a time, and OnGUI shows the priority and the round number
 * while testIndex is not -1.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

[Serializable]
public class AudioSourceDebugger : MonoBehaviour {
    DebugSounds localSoundConfig;
    AudioSourcePool audioSources;

    bool testing;
    /// <summary>
    /// Round of the current run; -1 means no run is going, which hides the OnGUI label.
    /// </summary>
    int testIndex = -1;

    int testPriority;

    public void Awake() {
        localSoundConfig = SoundConfig.config.test;
        audioSources = GetComponent<AudioSourcePool>();
        audioSources.createGameObjects = true;
    }

    /// <summary>
    /// GetKey is true on every frame the key is held, so Sounds is started many times; each extra
    /// start ends at once while testing is set.
    /// </summary>
    public void Update() {
        if (Input.GetKey(KeyCode.Alpha0)) {
            testPriority = 0;
            if (!testing)
                Debug.Log("Testing 100&% priority");
            StartCoroutine(Sounds(testPriority, 32));
        }
        if (Input.GetKey(KeyCode.Alpha1)) {
            testPriority = SoundPriority.PlayerPriority - 1;
            if (!testing)
                Debug.Log(new StringBuilder("Testing priority below ").Append(SoundPriority.PlayerPriority).Append(" (player)").ToString());
            StartCoroutine(Sounds(testPriority, 32));
        }
        if (Input.GetKey(KeyCode.Alpha2)) {
            testPriority = SoundPriority.PlayerPriority + 1;
            if (!testing)
                Debug.Log(new StringBuilder("Testing priority above ").Append(SoundPriority.PlayerPriority).Append(" (player)").ToString());
            StartCoroutine(Sounds(testPriority, 32));
        }
    }
    
    public IEnumerator Sounds(Int32 priority, Int32 repeats) {
        if (testing) yield break;
        testing = true;

        for (var i = 0; i < repeats; ++i) {
            testIndex = i;
            AudioSource source = audioSources.GetIdle();
            SoundConfig.play(source, localSoundConfig.test, priority);
            yield return new WaitForSeconds(1f);
        }
        
        foreach (Transform child in transform)
            Destroy(child.gameObject);
        
        testIndex = -1;
        Debug.Log("ready");
        testing = false;
    }

    public void OnGUI() {
        if (testIndex >= 0)
            GUILayout.Label(new StringBuilder("AudioSourceDebugger").Append(" priority:").Append(testPriority).Append(", channel:").Append(testIndex).ToString());
    }
}
