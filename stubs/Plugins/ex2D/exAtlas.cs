// Stand-in for ex2D's exAtlas (the 2D sprite plugin's texture atlas): plain data, one element per
// packed image, with the trimmed rectangle and the image's size before trimming.
using System;
using UnityEngine;

public class exAtlas : ScriptableObject
{
	[Serializable]
	public class Element
	{
		/// <summary>The opaque part of the image, in pixels of the untrimmed image (y down).</summary>
		public Rect trimRect;
		public int originalWidth;
		public int originalHeight;
	}

	public Element[] elements = new Element[0];
}
