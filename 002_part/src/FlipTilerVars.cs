/*
 * Serializable enums for tiling modes, UV margins, rotations, flips and directions, each member
 * with an explicit integer value.
 */
using System;

[Serializable]
public enum TileMode {
	Horizontal = 0,
	Vertical = 1,
	Centric = 2,
	None = 3,
}
[Serializable]
public enum UVMarginMode {
	NoMargin = 0,
	HalfPixel = 1
}
[Serializable]
public enum TileRotation {
	CW = 0,
	CCW = 1,
	_180 = 2
}
[Serializable]
public enum TileFlipDirection {
	Horizontal = 0,
	Vertical = 1,
	Both = 2
}
[Serializable]
public enum TileDirection {
	Horizontal = 0,
	Vertical = 1
}
[Serializable]
public enum TextureScaleRotate {
	/// <summary>
	/// Unlike TileRotation, this begins with None, so its CW, CCW and _180 values are each one
	/// higher.
	/// </summary>
	None = 0,
	CW = 1,
	CCW = 2,
	_180 = 3
}
