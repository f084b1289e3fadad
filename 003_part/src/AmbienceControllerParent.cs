/*
 * Creates one child GameObject with an AmbienceController for each AmbienceControllerIndex value
 * and stores itself in the static parent field. Creation order sets each controller's index.
 */
using System;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class AmbienceControllerParent : MonoBehaviour
{
	[NonSerialized]
	public static AmbienceControllerParent parent;
	public AmbienceControllerParent()
	{
	}

	public void Awake()
	{
		parent = this;
		for (int i = 0, count = Enum.GetValues(typeof(AmbienceControllerIndex)).Length; i < count; ++i) {
			GameObject o = new GameObject("[AmbienceController]");
			o.transform.parent = this.transform;
			o.AddComponent<AmbienceController>();
		}
	}
}
