/*
 * Sets the light's intensity from how many degrees this object turned about z since the last
 * frame, times 100, frame time and multiplier.
 */
using System;
using UnityEngine;

[Serializable]
public class Dynamo : MonoBehaviour {
	
	public Light lightToChange;
	public float multiplier;
	
	float lastZRot;
	
	public Dynamo() {
		multiplier = 5;
	}
	
	public void Start () {
	}
	
	public void Update () {
		lightToChange.intensity = Mathf.Abs(transform.eulerAngles.z - lastZRot) * 100 * Time.deltaTime * multiplier;
		lastZRot = transform.eulerAngles.z;
	}
}
