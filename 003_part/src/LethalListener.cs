/*
 * Base for components told about each kill through an OnKill coroutine.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public abstract class LethalListener : MonoBehaviour {
	public abstract IEnumerator OnKill(GameObject gameObject);
}
