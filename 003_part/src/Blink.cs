/*
 * Empty component that adds no fields or behaviour beyond MonoBehaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class Blink : MonoBehaviour
{
	public Blink()
	{
	}
}
