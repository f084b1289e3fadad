/*
 * Switches off the attached Light once the game is running, leaving edit-time lighting untouched.
 */
using System;
using UnityEngine;

[Serializable]
public class EditorLight : MonoBehaviour
{
	public EditorLight()
	{
	}

	public void Start()
	{
		if (Application.isPlaying)
		{
			light.enabled = false;
		}
	}
}
