/*
 * Starts the boss fight the first time the player enters either of two linked triggers. Entering
 * one disarms both, and each rearms on scene exit.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(BoxCollider))]
public class NicoStartTrigger : SceneBehaviour {

    public Nikolas nico;

    bool isActive = true;
    public void OnTriggerEnter(Collider other) {
        // isActive makes the trigger fire once; the OnSceneExit call sets it back to true.
        if(isActive) {
            Player p = other.GetComponent<Player>();
            if(p) {
                isActive = false;
                // Disarms the paired trigger so the fight cannot start twice; otherTrigger must be
                // assigned.
                otherTrigger.OtherTriggerActive();
                nico.StartBossFight();
            }
        }
    }

    public NicoStartTrigger otherTrigger;

    public override void OnSceneExit () {
        isActive = true;
    }

    public void OtherTriggerActive () {
        isActive = false;
    }
}
