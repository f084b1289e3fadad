/*
 * Turns every GameObject in the children list on or off together; the constructor starts the list
 * empty, so both loops do nothing until entries are added.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ChildrenActivator : MonoBehaviour {
	
	public List<GameObject> children;
	
	public ChildrenActivator() {
		children = new List<GameObject>();
	}
	
	public void Deactivate() {
		foreach (var child in children) child.SetActive(false);
	}
	
	public void Activate() {
		foreach (var child in children) child.SetActive(true);
	}
}
