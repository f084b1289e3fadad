/*
 * Starts the boss's lever pull at animationPoint when a collider carrying a Nikolai component
 * enters this trigger.
 */
using UnityEngine;

[System.Serializable]
public class NicoLeverPuller : MonoBehaviour {
    public Transform animationPoint;
    public void OnTriggerEnter(Collider col) {
    	Nikolai p = col.GetComponent<Nikolai>();
    	if(p)
    		Nikolas.boss.StartLevelPulled(animationPoint);
    }
}
