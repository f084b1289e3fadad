using System;

/// <summary>
/// What an autotile does with a length that is not a whole number of tiles: Cut keeps the tiles
/// at one unit and cuts the last one short; Stretch rounds to whole tiles and stretches them to
/// fill the length.
/// </summary>
[Serializable]
public enum SqueezeMode {
	Cut = 0,
	Stretch = 1
}
