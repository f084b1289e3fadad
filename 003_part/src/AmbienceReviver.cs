/*
 * Unblocks the named ambience in the saved game when a player enters this trigger.
 */
using UnityEngine;

[System.Serializable]
public class AmbienceReviver : MonoBehaviour {

    public string ambienceName;

    public void OnTriggerEnter(Collider other) {
        if (other.GetComponent<Player>())
            SavedGame.SetAmbienceBlocked(ambienceName, false);
    }
}
