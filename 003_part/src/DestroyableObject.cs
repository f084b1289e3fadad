/*
 * Declares only an empty constructor and empty Start and Update methods.
 */
using System;
using UnityEngine;

[Serializable]
public class DestroyableObject : MonoBehaviour {
	
	public DestroyableObject() {
	}
	
	public void Start () {
	}
	
	public void Update () {
	}
}
