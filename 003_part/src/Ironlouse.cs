/*
 * Plays the ironlouse sound for each movement event and for collisions. Each sound plays only when
 * the AudioSourcePool does not report busy, otherwise it is dropped. Awake must run first: it
 * loads the ironlouse sound set, fetches the pool, and registers the receive, maintain and lose
 * charge sounds on the ChargeSoundEmitter.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(Attractor))]
public class Ironlouse : Monster
{
	private IronlouseSounds localSoundConfig;
	private AudioSourcePool audioSources;
	
	public void stepSound()
	{
		if (!audioSources.Busy())
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.footsteps, SoundPriority.NearbyObject(localTransform.position));
	}
	
	/// <summary>
	/// Any collision, not only with the ground, plays the ground impact sound.
	/// </summary>
	public void OnCollisionEnter(Collision collision)
	{
		if (!audioSources.Busy())
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.impactGround, SoundPriority.Impact(localTransform.position));
	}
	
	public override void OnAirborne()
	{
		if (!audioSources.Busy())
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.fold, SoundPriority.NearbyObject(localTransform.position));
	}
	
	public override void OnUnfolding()
	{
		if (!audioSources.Busy())
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.unfold, SoundPriority.NearbyObject(localTransform.position));
	}
	
	public override void OnTurning()
	{
		if (!audioSources.Busy())
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.turn, SoundPriority.NearbyObject(localTransform.position));
	}
	
	public override void Awake ()
	{
		base.Awake();
		localSoundConfig = SoundConfig.config.ironlouse;
		audioSources = GetComponent<AudioSourcePool>();
		ChargeSoundEmitter cse = GetComponent<ChargeSoundEmitter>();
		cse.AddChargeSoundTripple(localSoundConfig.receiveCharge, localSoundConfig.maintainCharge, localSoundConfig.looseCharge);
		// The charge triple was added just above, and it is switched on here as group 0.
		cse.ActivateGroup(0);
	}
}
