/*
 * A trigger-driven station that hands its fixed charge to attractors that enter or linger in its
 * collider. Target decides whether the visitor qualifies, switches to the delivering animation and
 * sound, and passes the visitor to Deliver. Deliver either force-charges a player for a duration
 * or sets the attractor's charge outright. OnTriggerStay only rechecks a body after Update has
 * seen 0.1 seconds pass since the last recheck, and EndDeliver puts the visuals back to idle.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
[RequireComponent(typeof(AudioSourcePool))]
[RequireComponent(typeof(exSprite))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(exSpriteAnimation))]
public class Flower : SceneBehaviour {
	public Charge	deliverCharge					= Charge.Negative;
	public float	playerChargeDuration			= .0f; // if playerChargeDuration is set to zero, the player will not be charged but assigned directly
	
	public exSpriteAnimation deliverOverlay;
	public exSprite deliverOverlaySprite;
	public exSpriteAnimation idleOverlay;
	
	// Local sounds
	private FlowerSounds localSoundConfig = null;
	private AudioSourcePool audioSources;
	
	// hidden properties
	protected FlowerState state;
	protected exSpriteAnimation animations;
	protected exSprite sprite;	
	private bool checkTargetCollisions = false;
	/// <summary>
	/// Time of the last OnTriggerStay recheck; Update compares it with Time.time to throttle
	/// rechecks.
	/// </summary>
	private float lastOnTriggerStayTime;	
	private Attractor deliveryTarget;
	
	public void OnTriggerEnter(Collider collider) {
		Target(collider.gameObject);
	}
	
	public void OnTriggerStay(Collider other) {
		// The flag is cleared here and set again by Update, so a body staying in the trigger is
		// retargeted at most about every 0.1 seconds.
		if(checkTargetCollisions) {
			lastOnTriggerStayTime = Time.time;
			checkTargetCollisions = false;
			Target(other.gameObject);
		}
	}
	
	public void Target(GameObject o) {
		Attractor attractor= o.GetComponent<Attractor>();
		Player player = o.GetComponent<Player>();
		
		// A visitor qualifies if it is chargeable and holds a different charge, or if it is a
		// player that can be force-charged; with a nonzero grace period, that player must also
		// hold a different charge.
		if(attractor && (
		   (attractor.chargeable && deliverCharge != attractor.charge) || 
		   (player && player.CanGetForceCharged() && (player.forcedChargeGracePeriod == 0 || deliverCharge != attractor.charge)) // if there is a forcedChargeGracePeriod, re-charging is disallowed for the duration of the grace period
		)) {
			// The start-of-delivery animation and sound run only on the change from another state
			// to Delivering; later targets during a delivery just replace deliveryTarget.
			if(state != FlowerState.Delivering) {
				// prepare for the Delivery
				animations.Play("deliver");
				deliverOverlaySprite.enabled = true;
				deliverOverlay.Play("deliver_overlay");
				idleOverlay.Stop();
				SoundConfig.play(audioSources.GetIdle(), localSoundConfig.deliverCharge, deliverCharge, SoundPriority.NearbyObject(transform.position));
				state = FlowerState.Delivering;
			}
			deliveryTarget = attractor;
			Deliver();
		}
	}
	
	public void Deliver() {
		if(deliveryTarget) {
			Player player = deliveryTarget.GetComponent<Player>();
			if(player && playerChargeDuration != 0) { // for the player, there is no real charge anymore, instead it takes attractors for playerChargeDuration seconds
				player.SetForceCharge(deliverCharge, playerChargeDuration);
			} else {
				deliveryTarget.SetCharge(deliverCharge);
				// Only this branch clears deliveryTarget; a force-charged player stays the target.
				deliveryTarget = null;
			}
		}
	}
	
	public void EndDeliver() {
		state = FlowerState.Idle;
		animations.Play("idle");
		idleOverlay.Play("idle_overlay");
		deliverOverlay.Stop();
	}
	
	#region unity_handlers
	public void Awake() {
		localSoundConfig = SoundConfig.config.flower;
		audioSources = GetComponent<AudioSourcePool>();
		animations = GetComponentInChildren<exSpriteAnimation>();
		sprite = GetComponentInChildren<exSprite>();
		state = FlowerState.Idle;
	}
	
	public void Start() {
		// prepare idle sound
		AudioSource s = audioSources.GetUnshared();
		s.loop = true;
		SoundConfig.play(s, localSoundConfig.idleCharge, deliverCharge, 1f, 1f, SoundPriority.Loop(transform.position));
	}
	
	public void Update() {
		if(lastOnTriggerStayTime + 0.1f < Time.time) {
			checkTargetCollisions = true;
		}
	}
	#endregion
}
