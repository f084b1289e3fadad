/*
 * Slides this rigidbody along x in step with the target's z rotation. It counts whole turns so the
 * position keeps growing past a full circle.
 */
using UnityEngine;
using System;

[Serializable]
public class AlternatingCurrent2 : SceneBehaviour{
	public Transform target;
	Rigidbody localBody;
	Transform localTransform;
	float localXOffset;
	/// <summary>
	/// Set to -1 while the angle is below 90, to 1 at 270 or above, and to 0 in between. A jump
	/// straight from one outer band to the other marks a wrap.
	/// </summary>
	int revolutionCarry;
	int revolutions;
	float printTime;
	
	public void Awake(){
		localBody = rigidbody;
		localTransform = transform;
		localXOffset = localTransform.position.x;
	}
	
	public void Update () {
		float targetZ = target.eulerAngles.z;
		
		// For example, 350 then 5 on the next frame adds a turn, and 5 then 350 removes one.
		if(targetZ < 90){
			if(revolutionCarry == 1)revolutions += 1;
			revolutionCarry=-1;
		}else if(targetZ < 270){
			revolutionCarry = 0;
		}else{
			if(revolutionCarry == -1)revolutions -= 1;
			revolutionCarry= 1;
		}
		
		revolutions = Mathf.Clamp(revolutions, -15, 14);
		
		Vector3 position = localTransform.position;
		// Each full turn moves 2 units. With revolutions 1 and z 90, x is offset + (0.25 + 1) * 2
		// = offset + 2.5.
		localBody.MovePosition(new Vector3(localXOffset + ((targetZ/360) + revolutions)*2,position.y,position.z));
	}
	
	/// <summary>
	/// Only the turn count is reset; revolutionCarry keeps its last band.
	/// </summary>
	public override void OnSceneExit () {
		revolutions = 0;
	}
}
