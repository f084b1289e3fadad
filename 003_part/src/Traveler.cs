/*
 * On Awake, builds the four corners of the BoxCollider's x/y face in local coordinates:
 * bottom-left, top-left, top-right, bottom-right.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof (BoxCollider))]
public class Traveler : MonoBehaviour {
	[System.NonSerialized]
	public Vector2[] verts;
	
	public void Awake()
	{
		buildVertsFromBox();
	}
	
	public void buildVertsFromBox()
	{
		BoxCollider b = collider as BoxCollider;
		
		float sizeX = b.size.x * 0.5f;
		float sizeY = b.size.y * 0.5f;
		
		float transX = b.center.x;
		float transY = b.center.y;
		
		// A box of size 2 by 4 centred at (1,0) gives corners from (0,-2) to (2,2).
		verts = new Vector2[] {
			new Vector2(transX - sizeX, transY - sizeY),
			new Vector2(transX - sizeX, transY + sizeY),
			new Vector2(transX + sizeX, transY + sizeY),
			new Vector2(transX + sizeX, transY - sizeY)
		};
	}
}
