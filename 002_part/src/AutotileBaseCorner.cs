using System;

/// <summary>
/// Which pieces of the 3 x 3 tileset the border tiles take: Square closes the outline with the
/// corner and edge pieces; OpenSquare gives every tile the centre piece, so the strip runs on into
/// whatever joins it.
/// </summary>
[Serializable]
public enum AutotileBaseCorner {
	Square = 0,
	OpenSquare = 1
}
