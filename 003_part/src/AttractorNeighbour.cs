/*
 * One register entry: the neighbour, its attract and glow flags, a cached relative strength for
 * kinematic pairs, and corners.
 */
using UnityEngine;

[System.Serializable]
public class AttractorNeighbour {
	public MonoBehaviour attractor;
	public bool glowing;
	public bool attracted;
	
	public bool cached;
	public float cached_relative_strength;
	Vector2[] _verts;
	Player playerComponent;
	
	public AttractorNeighbour(MonoBehaviour _attractor, bool _attracted, bool _glowing)
	{
		attractor=_attractor;
		attracted=_attracted;
		glowing=_glowing;
		
		playerComponent=_attractor.GetComponent<Player>();
		if (!playerComponent) _verts=MathOfPlanes.GetVertsFromBox(_attractor);
	}
	
	public Vector2[] verts {
		get {
			// Players report live corners; others keep those read at construction.
			return (!playerComponent)? _verts : playerComponent.verts;
		}
	}
}
