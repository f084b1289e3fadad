/*
 * Stores a mesh GUID and a sub-index with a ready flag. The indexer always returns -1, subMesh
 * always returns null, and Awake and Restore have empty bodies.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[ExecuteInEditMode()]
public class MeshDecoupler : MonoBehaviour
{
	public bool ready = false;
	
	public string meshGUID;
	public int subIndex = -1;

	private Dictionary<string, object[]> _multiMeshReference;
	
	public void Awake() {
	}
	
	[System.Runtime.CompilerServices.IndexerName("indexOfMesh")]
	public int this[Mesh assetMesh, string assetPath, string guid]
	{
		get {
			return -1;
		}
	}
	
	public Mesh subMesh( string guid, int index )
	{
			return null;
	}
	
	public void Restore()
	{
	}	
	
}
