/*
 * Base listener whose OnElementBlocked does nothing, for subclasses to override.
 */
using System;
using UnityEngine;


[Serializable]
public class TeslaGUIElementListener : MonoBehaviour
{
	public TeslaGUIElementListener()
	{
	}

	public virtual void OnElementBlocked(bool blocked)
	{
	}
}
