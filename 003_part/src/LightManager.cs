/*
 * Holds an editable list of DimmableLight components; nothing here reads it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LightManager : MonoBehaviour
{
	public List<DimmableLight> lights;

	public LightManager()
	{
		lights = new List<DimmableLight>();
	}
}
