/*
 * Moves an energy wave along x only, toward stopTarget, with start, loop and end sprite clips and
 * matching sounds. SlowDown makes the speed fall linearly to zero over secondsToZeroSpeed. The
 * wave ends through DestroySelfAfterEnd when the speed reaches zero, when it comes within 0.1 of
 * the target's x, or when a limit trigger calls it. That method plays the end clip and the
 * disperse sound, stops the loop sound, and destroys the object once the end clip finishes.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class KingEnergyAttack : MonoBehaviour
{
	public exSpriteAnimation sprite;
	public float secondsToZeroSpeed;
	public Transform stopTarget;
	public float moveSpeed = 10;
	
	private KingSounds localSoundConfig;
	private AudioSourcePool audioSources;
	
	private bool brakesOn;
	private bool move = true;
	private Rigidbody rigi;
	private float originalMoveSpeed;
	/// <summary>
	/// Fraction of the original speed that remains; it runs from 1 down to 0 once the brakes are
	/// on.
	/// </summary>
	private float accumulatedLoss = 1;
	private AudioSource loopingAudioSource;
	
	public void Awake ()
	{
		audioSources = GetComponent<AudioSourcePool>();
		localSoundConfig = SoundConfig.config.bosses.king;
		rigi = rigidbody;
		originalMoveSpeed = moveSpeed;
	}
	
	public void Start ()
	{
		SoundConfig.play(
				audioSources.GetIdle(),
				localSoundConfig.kingEnergyAttackSpawn, 
				SoundPriority.NearbyObject(transform.position));
		
		sprite.Play("KingLargeEnergyStart");
		StartCoroutine(GoToLoopAfter(sprite.GetAnimation("KingLargeEnergyStart").length));
	}
	
	public IEnumerator GoToLoopAfter (float delay)
	{
		yield return new WaitForSeconds(delay);
		
		// The loop sound starts with the loop clip; DestroySelfAfterEnd stops it, and this
		// coroutine with it when the wave ends before the start clip is done.
		loopingAudioSource = audioSources.GetIdle();
		loopingAudioSource.loop = true;
		SoundConfig.fade_in(gameObject,
				loopingAudioSource, 
				localSoundConfig.kingEnergyAttackLoop, 
				SoundPriority.NearbyObject(transform.position));
		
		
		sprite.Play("KingLargeEnergyLoop");
	}
	
	public void SlowDown ()
	{
		brakesOn = true;
	}
	
	public void Update ()
	{
		if (move)
		{
			if (brakesOn)
			{
				// Example: secondsToZeroSpeed 0.5 removes 2 per second, which is about 0.033 per
				// frame at 60 fps, so zero is reached after 0.5 s. The wave ends on the following
				// frame.
				if (accumulatedLoss > 0)
					accumulatedLoss = Mathf.Max(0, accumulatedLoss - Time.deltaTime * (1.0f / secondsToZeroSpeed));
				else
				{
					accumulatedLoss = 0;
					move = false;
					DestroySelfAfterEnd();
				}
				
				moveSpeed = originalMoveSpeed * accumulatedLoss;
			}
			
			Step();
			
			
			// Checked after this frame's step, using x only; y and z are never changed.
			if (Mathf.Abs(transform.position.x - stopTarget.position.x) < 0.1f)
			{
				move = false;
				DestroySelfAfterEnd();
			}
		}
	}
	
	public void Step ()
	{
		float speed = Time.deltaTime * moveSpeed;
		MoveTowardsX(transform.position, stopTarget.position, speed);
	}
	
	public void MoveTowardsX (Vector3 current, Vector3 target, float speed)
	{
		// Keeps the current y and z, so MoveTowards changes only x and never passes the target.
		Vector3 xTarget = new Vector3(target.x, current.y, current.z);
		transform.position = Vector3.MoveTowards(current, xTarget, speed);
	}
	
	/// <summary>
	/// Also called from KingEnergyAttackLimit. Setting move to false here stops Update from
	/// stepping the wave further.
	/// </summary>
	public void DestroySelfAfterEnd ()
	{
		move = false;
		StopAllCoroutines();
		if (loopingAudioSource)
			loopingAudioSource.Stop();
		
		SoundConfig.play(
				audioSources.GetIdle(),
				localSoundConfig.kingEnergyAttackDisperse, 
				SoundPriority.NearbyObject(transform.position));
		sprite.Play("KingLargeEnergyEnd");
		StartCoroutine(WaitForDestruction(sprite.GetAnimation("KingLargeEnergyEnd").length));
	}
	
	public IEnumerator WaitForDestruction (float delay)
	{
		yield return new WaitForSeconds(delay);
		Destroy(gameObject);
	}
}
