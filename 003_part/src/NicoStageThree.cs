/*
 * Switches four pairs of left and right kill fields on and off in timed waves. Activation enables
 * pairs one to four at one-second gaps, taking 3 seconds; deactivation disables them from four
 * back to one at two-second gaps, taking 6 seconds. Scene exit cancels any wave in progress and
 * turns every field off.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NicoStageThree : SceneBehaviour {

    public GameObject killFieldOneRight;
    public GameObject killFieldTwoRight;
    public GameObject killFieldThreeRight;
    public GameObject killFieldFourRight;

    public GameObject killFieldOneLeft;
    public GameObject killFieldTwoLeft;
    public GameObject killFieldThreeLeft;
    public GameObject killFieldFourLeft;

    //=========================================
    public override void OnSceneExit() {
        // Stopping coroutines first keeps a pending wave step from turning a field back on after
        // this reset.
        StopAllCoroutines();

        killFieldFourRight.SetActive(false);
        killFieldFourLeft.SetActive(false);
        killFieldThreeRight.SetActive(false);
        killFieldThreeLeft.SetActive(false);
        killFieldTwoRight.SetActive(false);
        killFieldTwoLeft.SetActive(false);
        killFieldOneRight.SetActive(false);
        killFieldOneLeft.SetActive(false);

    }

    //=========================================
    public void StageActivator() {
        // Runs the wave as a coroutine so the delays do not block the caller.
        StartCoroutine(StageActivate());
    }

    //=========================================
    public IEnumerator StageActivate() {
        Debug.Log("Activating");
        killFieldOneRight.SetActive(true);
        killFieldOneLeft.SetActive(true);

        yield return new WaitForSeconds(1f);
        
        killFieldTwoRight.SetActive(true);
        killFieldTwoLeft.SetActive(true);

        yield return new WaitForSeconds(1f);
        
        killFieldThreeRight.SetActive(true);
        killFieldThreeLeft.SetActive(true);

        yield return new WaitForSeconds(1f);
        
        killFieldFourRight.SetActive(true);
        killFieldFourLeft.SetActive(true);

    }

    //=========================================
    public void StageDeactivator() {
        StartCoroutine(StageDeactivate());
    }

    //=========================================
    public IEnumerator StageDeactivate() {

        // Removes the outermost pair first, the reverse of the activation order.
        killFieldFourRight.SetActive(false);
        killFieldFourLeft.SetActive(false);
        yield return new WaitForSeconds(2f);
        
        killFieldThreeRight.SetActive(false);
        killFieldThreeLeft.SetActive(false);

        yield return new WaitForSeconds(2f);
        
        killFieldTwoRight.SetActive(false);
        killFieldTwoLeft.SetActive(false);

        yield return new WaitForSeconds(2f);
        
        killFieldOneRight.SetActive(false);
        killFieldOneLeft.SetActive(false);

    }

}
