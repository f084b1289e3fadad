/*
 * Lazily loads one shared ColorConfig asset from Resources at Standard/ColorConfig, holding
 * positive, neutral and negative colors and a glow shader.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class ColorConfig : ScriptableObject
{
	[NonSerialized]
	static ColorConfig cc;

	public Color positiveColor;

	public Color neutralColor;

	public Color negativeColor;

	public Shader glowShader;

	public static ColorConfig config {
		get {
			if (!cc)
				cc = (ColorConfig)Resources.Load ("Standard/ColorConfig", typeof (ColorConfig));
			return cc;
		}
	}
}
