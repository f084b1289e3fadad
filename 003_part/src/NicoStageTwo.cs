/*
 * Drives arrays of paired left and right kill fields, switching each pair in index order with a
 * delay and a sound per pair. Fields start off at Start and are switched off again on scene exit.
 * Activation and deactivation share one coroutine, which differs only in target state and delay.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NicoStageTwo : SceneBehaviour {
    public NikolaiSounds localSoundConfig;
    public AudioSourcePool audioSources;
    #region Unity Callbacks

    /// <summary>
    /// Awake fills the sound config and pool that SetStageState needs to play sounds.
    /// </summary>
    public void Awake() {
        localSoundConfig = SoundConfig.config.bosses.nikolai;
        audioSources = GetComponent<AudioSourcePool>();
    }
    #endregion

    //=========================================
    public GameObject[] killFieldsLeft;
    public GameObject[] killFieldsRight;
    

    //=========================================
    public void Start () {
        ResetFields();
    }

    //=========================================
    public override void OnSceneExit() {
        StopAllCoroutines();
        ResetFields();
    }

    //=========================================
    public void ResetFields() {
        // Index i is used on both arrays, so killFieldsRight must be at least as long as
        // killFieldsLeft.
        for(int i = 0; i < killFieldsLeft.Length; i++) {
            killFieldsLeft[i].SetActive(false);
            killFieldsRight[i].SetActive(false);
        }
    }//END ResetFields

    //=========================================
    public void StageActivator() {
        StartCoroutine(SetStageState(true, .5f));
    }

    //=========================================
    public IEnumerator SetStageState(bool state, float delayPerField) {
        // firstTime is never changed, so the test below plays killfieldOn when activating and
        // killfieldOff when deactivating.
        bool firstTime = true;
        for(int i = 0; i < killFieldsLeft.Length; i++) {
            killFieldsLeft[i].SetActive(state);
            killFieldsRight[i].SetActive(state);

            if(state ==firstTime) {
                SoundConfig.play(audioSources.GetIdle(), localSoundConfig.killfieldOn, SoundPriority.Default);
            }
            else {
                SoundConfig.play(audioSources.GetIdle(), localSoundConfig.killfieldOff, SoundPriority.Default);
            }
            // The wait follows every pair, the last included: four pairs at 0.5 seconds take 2
            // seconds, and at 0.2 seconds take 0.8.
            yield return new WaitForSeconds(delayPerField);
        }

    }//END SetStageState

    //=========================================
    public void StageDeactivator() {
        StartCoroutine(SetStageState(false, .5f));
    }//END StageDeactivator

    public void StageQuickDeactivator() {
        // Same sequence as StageDeactivator with a 0.2-second step instead of 0.5.
        StartCoroutine(SetStageState(false, .2f));
    }//END StageQuickDeactivator
}
