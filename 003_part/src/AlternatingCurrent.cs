/*
 * Counts trigger entries and, each frame, shows the activation bar that matches the count. The
 * fourth entry also starts the "bridge" animation.
 */
using UnityEngine;
using System;

[Serializable]
public class AlternatingCurrent : MonoBehaviour {
	float counter;
	public GameObject AnimationContainer;
	public GameObject CollisionTarget;
	public GameObject ActivationBar1;
	public GameObject ActivationBar2;
	public GameObject ActivationBar3;
	public GameObject ActivationBar4;
	
	public void OnTriggerEnter (Collider CollisionTarget ) { 
		// The count stops at 5. Once the fifth entry pushes it past 4, Update matches no case.
		if(counter <= 4){
			counter = counter + 1;
		}
	}
	

	
	/// <summary>
	/// Bars are only ever enabled, so earlier ones stay visible as the count rises. At count 4,
	/// Play is called again on every frame.
	/// </summary>
	public void Update (){
		if(counter == 1){
			ActivationBar1.renderer.enabled = true;
		}
		if(counter == 2){
			ActivationBar2.renderer.enabled = true;
		}
		if(counter == 3){
			ActivationBar3.renderer.enabled = true;
		}
		if(counter == 4){
			AnimationContainer.animation.Play("bridge");
			ActivationBar4.renderer.enabled = true;
		}
	}
}
