using UnityEngine;

/// <summary>
/// The scene ambient light GlobalLight fades to and holds, unless it is told to go black.
/// </summary>
public static class AmbientLighting
{
	public static Color standardAmbientColor = new Color(0.2f, 0.2f, 0.2f, 1f);
}
