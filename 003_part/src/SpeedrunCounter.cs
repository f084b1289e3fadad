using System;
using UnityEngine;

/// <summary>
/// The demo's run timer. Loading a saved game is not a run from the start, so it cancels the
/// counter.
/// </summary>
[Serializable]
public class SpeedrunCounter : MonoBehaviour
{
	[NonSerialized]
	static SpeedrunCounter counter;

	public void Awake()
	{
		counter = this;
	}

	public static void CancelSpeedrun()
	{
		if (counter)
		{
			Destroy(counter.gameObject);
		}
	}
}
