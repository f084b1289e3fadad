using System;
using UnityEngine;

/// <summary>
/// The materials of one BasicAttractor size: by charge, and the locked variants shown when the
/// attractor cannot be charged.
/// </summary>
[Serializable]
public class BasicAttractorTextureSet
{
	public Material positive;
	public Material neutral;
	public Material negative;
	public Material positive_locked;
	public Material neutral_locked;
	public Material negative_locked;
}
