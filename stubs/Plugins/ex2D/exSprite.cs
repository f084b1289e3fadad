// Stand-in for ex2D's exSprite (the 2D sprite plugin's sprite component): which atlas element it
// shows and its colour, as plain data; nothing is drawn.
using UnityEngine;

public class exSprite : MonoBehaviour
{
	public exAtlas atlas;
	public int index;
	public Color color = Color.white;

	/// <summary>Shows element <paramref name="index"/> of <paramref name="atlas"/>.</summary>
	public void SetSprite(exAtlas atlas, int index, bool useTextureOffset)
	{
		this.atlas = atlas;
		this.index = index;
	}

	/// <summary>Applies pending changes at once; the real plugin rebuilds its mesh here, the
	/// stand-in has nothing to rebuild.</summary>
	public void Commit()
	{
	}
}
