/*
 * Component exposing a StopSparks method that performs no action when called.
 */
using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class OlegStopSparksShortcut : UnityEngine.MonoBehaviour
{
	
	public OlegStopSparksShortcut()
	{
	}
	
	public void StopSparks()
	{
	}
}
