/*
 * Holds a ready flag and material GUID strings; Awake and Restore have empty bodies.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode()]
public class MaterialDecoupler : MonoBehaviour
{
	public bool ready = false;
	public string[] materialGUIDs;
	
	public void Awake() {
	}
	
	public void Restore()
	{
	}	
}
