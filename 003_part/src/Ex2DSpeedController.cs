using System;
using UnityEngine;

[Serializable]
public class Ex2DSpeedController : MonoBehaviour {
	
	public Rigidbody targetBody;
	public float speedFactor;
	
	exSpriteAnimation animations;
	exSpriteAnimState animationState;
	
	public Ex2DSpeedController() {
		speedFactor = 1.0F;
	}
	
	public void Awake() {
		animations = GetComponent<exSpriteAnimation>();
		animationState = animations.GetCurrentAnimation();
	}
	
	public void FixedUpdate() {
		var velo = targetBody.velocity;
		float speed;
		// Estimates the square root of the squared velocity, that is the speed in x and y.
		speed = Math.Frsqrte(velo.x*velo.x + velo.y*velo.y);
		// Animation speed is speedFactor times that value.
		animationState.speed = speedFactor*speed;
	} 
}
