/*
 * An empty serializable MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;

[System.Serializable]
public class ActorManagerParent : MonoBehaviour {
}
