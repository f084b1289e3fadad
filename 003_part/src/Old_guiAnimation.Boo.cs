/*
 * Plays one legacy animation state at a time, forward or backward, by setting its normalized time
 * each frame from unscaled real time, so progress ignores Time.timeScale. Each Play method leaves
 * the state's speed at 0 so Unity does not advance it, and Update feeds elapsed real seconds to
 * AnimationUpdate while isPlaying is set. The Important variants first snap a running clip to its
 * end, or its start when reversing, and disable it; the plain variants leave a running clip
 * playing and load no new one.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
[System.Serializable]
public class GUIAnimate : MonoBehaviour {
	float _timeAtLastFrame;
	float deltaTime;

	bool turnOffNextTurn;
	
	AnimationState _currState;
	AnimationMode _currMode = AnimationMode.Standard;
	float _startTime;
	float _accumTime;
	
	[System.NonSerialized]
	public bool isPlaying;
	
	[System.NonSerialized]
	public float lengthOfCurrent;
	
	[System.Serializable]
	public enum AnimationMode {
		Standard,
 		Reverse
	}
		 
	public void OnEnable (){
		// Resetting here keeps time spent disabled out of the first delta after re-enabling.
		_timeAtLastFrame = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	public void Update (){
		var timeNow = Time.realtimeSinceStartup;
		// The delta is taken every frame, playing or not, so a clip started later does not receive
		// the idle time as one jump.
		deltaTime = timeNow - _timeAtLastFrame;
		_timeAtLastFrame = timeNow;

		if( isPlaying )
   			AnimationUpdate();
	}
	
	public void AnimationUpdate (){
		if( _currMode == AnimationMode.Standard ) {
			_accumTime += deltaTime;
  			// Example: a 2 s clip after 1 s of real time gets normalized time 0.5; the last frame
  			// may overshoot 1 before completion sets it exactly.
  			_currState.normalizedTime = _accumTime / _currState.length;

  			// Necessary to make legacy animations continue to work
			if( _accumTime >= _currState.length && isPlaying ) {
			   animation.Sample();
               _currState.enabled = false;
			   isPlaying = false;
			   OnAnimationComplete();
			}
		}
		else if( _currMode == AnimationMode.Reverse) {
			// Reverse starts with _accumTime at the clip length and counts down to 0.
			_accumTime -= deltaTime;
  			_currState.normalizedTime = _accumTime / _currState.length;

  			// Necessary to make legacy animations continue to work
			if( _accumTime <= 0 && isPlaying ){
			   animation.Sample();
			   _currState.enabled = false;
			   isPlaying = false;
			   this.OnAnimationReverseComplete();
			}
		}
	}
	
	public void PlayAnimationImportant (string animName){
		if(isPlaying){
			if(_currMode == AnimationMode.Standard)
				OnAnimationComplete();
			else
				OnAnimationReverseComplete();
			_currState.enabled = false;
		}
		
		_currMode = AnimationMode.Standard;
		_currState = animation[animName];

		// An unknown name yields no state, so nothing plays; in this Important variant any
		// previous clip has already been ended.
		if(_currState){
			_accumTime = 0;
			_currState.speed = 0;
			_currState.weight = 1;
			lengthOfCurrent = _currState.length;
			_currState.blendMode = AnimationBlendMode.Blend;
			_currState.normalizedTime = 0;
			_currState.enabled = true;
			isPlaying = true;
		}
	}
	
	public void PlayAnimation (string animName){
		_currMode = AnimationMode.Standard;
		if(!isPlaying){
			_currState = animation[animName];
		
			if(_currState){
				_accumTime = 0;
				_currState.speed = 0;
				_currState.weight = 1;
				lengthOfCurrent = _currState.length;
				_currState.blendMode = AnimationBlendMode.Blend;
				_currState.normalizedTime = 0;
				_currState.enabled = true;
				isPlaying = true;
			}
		}
	}
	
	public void PlayBackwardsImportant (string animName){
		if(isPlaying){
			if(_currMode == AnimationMode.Standard)
				OnAnimationComplete();
			else
				OnAnimationReverseComplete();
			_currState.enabled = false;
		}
		
		_currMode = AnimationMode.Reverse;
		_currState = animation[animName];

		if(_currState){
			_accumTime = 0;
			_currState.speed = 0;
			_currState.weight = 1;
			lengthOfCurrent = _currState.length;
			_accumTime = lengthOfCurrent;
			_currState.normalizedTime = 1;
			_currState.blendMode = AnimationBlendMode.Blend;
			_currState.enabled = true;
			isPlaying = true;
		}
	}
	
	public void PlayBackwards (string animName){
		_currMode = AnimationMode.Reverse;
		if(!isPlaying){
			_currState = animation[animName];
		
			if(_currState){
				_accumTime = 0;
				_currState.speed = 0;
				_currState.weight = 1;
				lengthOfCurrent = _currState.length;
				_accumTime = lengthOfCurrent;
				_currState.normalizedTime = 1;
				_currState.blendMode = AnimationBlendMode.Blend;
				_currState.enabled = true;
				isPlaying = true;
			}
		}
	}
	
	public void OnAnimationComplete (){
		_currState.normalizedTime = 1.0f;
		animation.Sample();
	}
	
	public void OnAnimationReverseComplete (){
		_currState.normalizedTime = 0;
		animation.Sample();
	}
}
