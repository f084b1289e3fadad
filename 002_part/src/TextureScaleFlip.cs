using System;

/// <summary>
/// Mirror choice of a TextureScaleTransform, beside TextureScaleRotate.
/// </summary>
[Serializable]
public enum TextureScaleFlip {
	None = 0,
	Horizontal = 1,
	Vertical = 2,
	Both = 3
}
