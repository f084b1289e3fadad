/*
 * Moves this object between an ordered set of target transforms and eases toward the selected one
 * every frame. Two input keys step the selection up or down, with key repeat. Keys are read only
 * while no menu is active. IncreaseIndex and DecreaseIndex play a step sound, or a different sound
 * when the end of the range is reached. Targets are looked up by their index field, and the range
 * checks expect those indices to run from 0 to targets.Length - 1.
 */
using UnityEngine;
using System;

[Serializable]
public class EaseInMovement : MonoBehaviour {

	public InputType increaseIndexMovementKey;

	public InputType decreaseIndexMovementKey;
	
	public Camera linkedCamera;

	public MovementTarget[] targets;
	
	public PBTrigger increaseSound;
	
	public PBTrigger decreaseSound;
	
	public PBTrigger increaseSoundTooFar;
	
	public PBTrigger decreaseSoundTooFar;
	
	private MovementTarget curTarget;
	
	private float updateTime;
	
	private bool holdingKey;
	
	private float holdingTime;
	
	private bool repeating;
	
	private bool repeating_fast;
	
	private readonly float shortRepeatTime;
	
	private readonly float longRepeatTime;

	public EaseInMovement ()
	{
		shortRepeatTime = 0.25f;
		longRepeatTime = 0.7f;
	}

	public void Awake ()
	{
		// The starting target is the first array element, which need not be the one with index 0.
		curTarget = targets [0];
	}
	
	public void Start () {}
	
	public void Update ()
	{
		if (!MenuPrefabLoader.loader || !MenuPrefabLoader.loader.activeMenu) {
			bool inc = TeslagradInput.GetKey (increaseIndexMovementKey);
			bool dec = TeslagradInput.GetKey (decreaseIndexMovementKey);
			if (inc && !dec) {
				// Repeat timing: the first press fires at once with repeating_fast false. Holding
				// the key fires again after 0.7 s and sets repeating_fast, so later repeats come
				// every 0.25 s.
				repeating = holdingTime + ((!repeating_fast) ? longRepeatTime : shortRepeatTime) < Time.realtimeSinceStartup;
				if (!holdingKey || repeating) {
					repeating_fast = holdingKey;
					holdingKey = true;
					holdingTime = Time.realtimeSinceStartup;
					IncreaseIndex ();
				}
			} else if (dec) {
				repeating = holdingTime + ((!repeating_fast) ? longRepeatTime : shortRepeatTime) < Time.realtimeSinceStartup;
				if (!holdingKey || repeating) {
					repeating_fast = holdingKey;
					holdingKey = true;
					holdingTime = Time.realtimeSinceStartup;
					DecreaseIndex ();
				}
			} else {
				// Releasing both keys resets the repeat state, so the next press fires
				// immediately.
				holdingKey = repeating = repeating_fast = false;
			}
		}
		// Frame-rate independent easing: the remaining distance is scaled by 0.0008 per second
		// elapsed. After 0.5 s, about 2.8% of the gap remains.
		transform.position = Vector3.Lerp (curTarget.target.position, transform.position, Mathf.Pow (0.0008f, Time.realtimeSinceStartup - updateTime));
		updateTime = Time.realtimeSinceStartup;
	}

	private MovementTarget GetTargetWithIndex (int index)
	{
		for (int i = 0; i < targets.Length; i++) {
			MovementTarget target = targets [i];
			if (target.index == index)
				return target;
		}
		// Returns null when no target carries that index.
		return null;
	}

	public void IncreaseIndex ()
	{
		if (curTarget.index == targets.Length - 1) {
			increaseSoundTooFar.PushButton ();
		} else {
			increaseSound.PushButton ();
			curTarget = GetTargetWithIndex (curTarget.index + 1);
		}
	}

	public void DecreaseIndex ()
	{
		if (curTarget.index == 0) {
			decreaseSoundTooFar.PushButton ();
		} else {
			decreaseSound.PushButton ();
			curTarget = GetTargetWithIndex (curTarget.index - 1);
		}
	}

	[Serializable]
	public class MovementTarget
	{
		public Transform target;
		public int index;
	}

	[Serializable]
	public enum MovementState
	{
		MovingToTarget,
		AtTarget
	}
}
