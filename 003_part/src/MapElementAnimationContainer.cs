/*
 * Holds the high, low and pulse alpha curves that MapElement picks by state.
 */
using System;
using UnityEngine;

[Serializable]
public class MapElementAnimationContainer : MonoBehaviour
{
	public AnimationCurve highAnimation;
	public AnimationCurve lowAnimation;
	public AnimationCurve pulseAnimation;

	public MapElementAnimationContainer()
	{
	}
}
