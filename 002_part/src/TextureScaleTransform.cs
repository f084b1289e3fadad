/*
 * Serializable pair of a flip setting and a rotation setting, both set by the constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class TextureScaleTransform
{
	public TextureScaleFlip flip;
	public TextureScaleRotate rotate;
	
	public TextureScaleTransform(TextureScaleFlip f, TextureScaleRotate r)
	{
		flip = f;
		rotate = r;
	}
}
