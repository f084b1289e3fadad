/*
 * Every frame, zeroes the transform's z Euler angle so the object never rolls in 2D.
 */
using UnityEngine;

[System.Serializable]
public class Antirotation:MonoBehaviour {
	
	Transform localTransform;
	
	public void Awake()
	{
		localTransform = transform;	
	}
	
	
	public void Update() {
		
		var euler = localTransform.eulerAngles;
		
		euler.z = 0;
		
		localTransform.eulerAngles = euler;
	}
}
