/*
 * Mirrors an element's blocked state: the shade's game object is active only while blocked, and
 * its renderer is switched on each time.
 */
using System;
using UnityEngine;


[Serializable]
public class TeslaGUIBlockShade : TeslaGUIElementListener
{
	public TeslaGUIBlockShade()
	{
	}

	public override void OnElementBlocked(bool blocked)
	{
		base.gameObject.SetActive(blocked);
		base.renderer.enabled = true;
	}
}
