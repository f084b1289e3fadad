/*
 * Passes End and EndStop calls on to the assigned AnimationArea.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationAreaEnder : MonoBehaviour {

	public AnimationArea animationArea;
	
	public void End () {
		animationArea.End();
	}
	
	public void EndStop () {
		animationArea.EndStop();
	}
}
