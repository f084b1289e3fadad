// Stand-ins for the standard image effects the game's cameras carry (BlurEffect, SepiaToneEffect,
// SunShafts): plain components holding their settings; nothing is rendered.
using UnityEngine;

public class BlurEffect : MonoBehaviour
{
}

public class SepiaToneEffect : MonoBehaviour
{
	/// <summary>How strongly the picture is toned, 0 (none) to 1 (full sepia).</summary>
	public float effectAmount = 0f;
}

public class SunShafts : MonoBehaviour
{
	/// <summary>Where the shafts radiate from.</summary>
	public Transform sunTransform;
}
