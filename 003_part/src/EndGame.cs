using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks an object of the end-game transition. The list holds those that still exist; the end game
/// is over when it is empty.
/// </summary>
[Serializable]
public class EndGame : MonoBehaviour
{
	[NonSerialized]
	public static List<EndGame> transitionObjects = new List<EndGame>();

	public void Awake () {
		transitionObjects.Add(this);
	}

	public void OnDestroy () {
		transitionObjects.Remove(this);
	}
}
