/*
 * Records where batched children came from and which batcher objects were made, so RestoreAll can
 * undo a batch. StoreChildren and StoreBatchers must run first, because RestoreAll walks both
 * lists. RestoreAll restores renderer states, moves each child back to its recorded parent, and
 * then destroys the batcher objects. OldChildPosition pairs one child with its former parent.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class OldChildPosition
{
	[SerializeField]
	public GameObject child;
	
	[SerializeField]
	public Transform oldParent;
	
	public OldChildPosition(GameObject o, Transform p)
	{
		child = o;
		oldParent = p;
	}
	
	public void Restore()
	{
		child.transform.parent = oldParent;
	}
}

[System.Serializable]
public class SimpleBatcherSplitter : MonoBehaviour {
	
	[SerializeField]
	protected List<OldChildPosition> childPositions;
	
	[SerializeField]
	protected List<GameObject> batchers;
	
	public void StoreChildren(GameObject[] children)
	{
		// Each call replaces the earlier record instead of adding to it.
		childPositions = new List<OldChildPosition>();
		foreach(GameObject go in children)
		{
			childPositions.Add( new OldChildPosition(go, go.transform.parent) );
		}
	}
	
	public void StoreBatchers(SimpleSpriteBatcher[] batcherArray)
	{
		batchers = new List<GameObject>();
		foreach(SimpleSpriteBatcher sb in batcherArray)
		{
			batchers.Add( sb.gameObject );
		}
	}

	public void RegisterUndo()
	{
	}
	
	public void RestoreAll()
	{
		foreach( GameObject batcher in batchers )
		{
			batcher.GetComponent<SimpleSpriteBatcher>().RestoreEnDisRenderers();
		}
		
		foreach( OldChildPosition pos in childPositions )
		{
			pos.Restore();
		}
		
		// Destruction comes last because the first loop still needs each batcher's
		// SimpleSpriteBatcher component.
		foreach( GameObject batcher in batchers )
		{
			DestroyImmediate( batcher.gameObject );
		}
	}
}
