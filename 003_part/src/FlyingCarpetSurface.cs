/*
 * Component holding one friction value for a surface, 0.5 by default.
 */
using System;
using UnityEngine;

[System.Serializable]
public class FlyingCarpetSurface : MonoBehaviour
{
	public float friction;
	public FlyingCarpetSurface()
	{
		friction=0.5f;
	}
}
