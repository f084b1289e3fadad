/*
 * Drives a walking monster that sets its own charge on attractors it touches, plays its sounds,
 * and dies when a collider carrying StaffChargeHand enters its trigger. Contacts reach Target from
 * collision enter, from a child area trigger, and from collision stay at most once per
 * targetDuration window. Target starts the deliver animation, sets the Delivering state and calls
 * Deliver. EndDeliver either performs a turn that front contact deferred during delivery or
 * returns to walking. Death plays the body and zap animations, waits for the die clip, then
 * destroys the object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class VoltWalker : Monster, IBoxShaped, IVulnerable {

	Vector2[] _verts;

	public override Vector2[] verts {
		get {
			// The corners are built once from the BoxCollider's local X/Y size and center, in the
			// order bottom-left, top-left, top-right, bottom-right. Without a collider, a unit
			// square around the origin is used. For example, size 2x1 at center (0,0) gives
			// corners at x ±1 and y ±0.5.
			if (_verts == null) {
				var c = GetComponent<BoxCollider>();
				if (c) {
					var hw = c.size.x * 0.5f;
					var hh = c.size.y * 0.5f;
					var X = c.center.x;
					var Y = c.center.y;
					_verts = new Vector2[] { new Vector2(X - hw, Y - hh), new Vector2(X - hw, Y + hh), new Vector2(X + hw, Y + hh), new Vector2(X + hw, Y - hh) }; 
				} else
					_verts = new Vector2[] { new Vector2(-0.5f, -0.5f), new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, -0.5f) };
			}
			return _verts;
		}
	}


	public Charge deliverCharge = Charge.Negative;
	public float playerChargeDuration;
	exSpriteAnimation zap;
	exSprite zapSprite;
	VoltWalkerSounds localSoundConfig;
	AudioSourcePool audioSources;
	VoltWalkerAnimationController vAnimationController;
	bool checkTargetCollisions;
	float lastOnTriggerStayTime;

	public void stepSound() {
		// Footsteps are dropped whenever the pool reports busy.
		if (!audioSources.Busy())
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.footsteps, SoundPriority.NearbyObject(localTransform.position));
	}

	public void OnCollisionEnter(Collision collision) {
		if (!audioSources.Busy())
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.impactGround, SoundPriority.Impact(localTransform.position));
		Target(collision.gameObject);
	}

	float _targetDuration;

	public float targetDuration {
		get {
			// Zero means the value is not yet computed. The window is the deliver clip plus the
			// turn clip plus 0.1 s; for example, 0.8 + 0.4 + 0.1 = 1.3 s.
			if (_targetDuration == 0)
				_targetDuration = vAnimationController.Length(VoltWalkerAnimations.deliver) + vAnimationController.Length(MonsterAnimations.turn) + 0.1f;
			return _targetDuration;
		}
	}

	public void OnTriggerEnter(Collider collider) {
		var sHand = collider.GetComponent<StaffChargeHand>();
		if (sHand)
			Die(CauseOfDeath.KillZone);
	}

	public void OnCollisionStay(Collision collision) {
		// FixedUpdate re-arms this flag once targetDuration has passed since the last check, so
		// ongoing contact retargets only once per window.
		if (checkTargetCollisions) {
			lastOnTriggerStayTime = Time.time;
			checkTargetCollisions = false;
			Target(collision.gameObject);
		}
	}

	bool needTurnLeft;
	bool needTurnRight;

	public override void OnFrontContact() {
		if (state == CharacterState.Walking)
			Turn();
		// A turn during delivery is deferred. The flags record its direction from the sign of
		// localScale.x, and EndDeliver performs the turn later.
		if (state == CharacterState.Delivering) {
			if (transform.localScale.x < 0)
				needTurnRight = true;
			else
				needTurnLeft = true;
		}
	}

	public override void OnAirborne() {
		if (!audioSources.Busy())
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.fold, SoundPriority.NearbyObject(localTransform.position));
	}
	public override void OnUnfolding() {
		if (!audioSources.Busy())
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.unfold, SoundPriority.NearbyObject(localTransform.position));	
	}

	public override void OnTurning() {
	}

	Attractor deliveryTarget;

	public void Target(GameObject o) {
		if (state == CharacterState.Dying)
			return;

		var attractor = o.GetComponent<Attractor>();
		var player = o.GetComponent<Player>();
		// The object is targeted when the attractor is chargeable and holds a different charge. It
		// is also targeted when the object is a Player that can be force-charged and either has a
		// zero grace period or holds a different charge.
		if (attractor)
			if (attractor.chargeable && deliverCharge != attractor.charge ||
				player && player.CanGetForceCharged() && (player.forcedChargeGracePeriod == 0 || deliverCharge != attractor.charge)) {
				// The deliver animation starts only on entering Delivering, so repeated hits
				// during delivery just deliver again.
				if (state != CharacterState.Delivering) {
					vAnimationController.Play(VoltWalkerAnimations.deliver);
					state = CharacterState.Delivering;
				}
				deliveryTarget = attractor;
				Deliver();
			}
	}

	public void Deliver() {
		if (deliveryTarget) {
			var pla = deliveryTarget.GetComponent<Player>();
			// A player with a nonzero playerChargeDuration gets a timed forced charge and stays
			// the delivery target. Any other target is charged directly and then cleared, so a
			// later Deliver call does nothing until Target runs again.
			if (pla && playerChargeDuration != 0)
				pla.SetForceCharge(deliverCharge, playerChargeDuration);
			else {
				deliveryTarget.SetCharge(deliverCharge);
				deliveryTarget = null;
			}
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.deliverCharge, deliverCharge, SoundPriority.NearbyObject(localTransform.position));
		}
	}

	public void EndDeliver() {
		if (needTurnLeft || needTurnRight) {
			needTurnLeft = needTurnRight = false;
			Turn();
		}
		else {
			state = CharacterState.Idle;
			StartWalking();
		}
	}

	// init
	public override void Awake() {
		base.Awake();
		foreach (var b in GetComponentsInChildren<Transform>()) {
			// The zap components are taken from the first child, other than this object, that has
			// either one; after that the condition stops further picks.
			if (!zap && !zapSprite && b.gameObject != gameObject) {
				zap = b.GetComponent<exSpriteAnimation> ();
				zapSprite = b.GetComponent<exSprite> ();
			}
		}

		localSoundConfig = SoundConfig.config.voltWalker;
		audioSources = GetComponent<AudioSourcePool>();
		// This is null if the base animation controller is not a VoltWalkerAnimationController.
		vAnimationController = animationController as VoltWalkerAnimationController;
	}

	public void Start() {
		// The charge hum plays on an unshared looping source, which keeps it apart from the pooled
		// one-shot sources.
		var loopChargeSound = audioSources.GetUnshared();
		loopChargeSound.loop = true;
		SoundConfig.play(loopChargeSound, localSoundConfig.maintainCharge, deliverCharge, 1, 1, SoundPriority.NearbyObject(localTransform.position));
	}

	// update
	public override void FixedUpdate() {
		base.FixedUpdate();
		if (lastOnTriggerStayTime + targetDuration < Time.time)
			checkTargetCollisions = true;
	}

	// death & destruction
	public override bool Die(CauseOfDeath cod) {
		return Die(cod, false);
	}

	public override bool Die(CauseOfDeath cod, bool force) {
		// Repeated calls while dying start nothing new but still return true, and the force flag
		// has no effect.
		if (state != CharacterState.Dying) {
			state = CharacterState.Dying;
			StartCoroutine(DeathAnimation());
		}
		return true;
	}

	public IEnumerator DeathAnimation() {
		vAnimationController.Play(VoltWalkerAnimations.die);
		zapSprite.enabled = true;
		zap.Play("die");
		yield return vAnimationController.WaitForDieAnimation();
		var spawner_child = GetComponent<SpawnerChild>();
		// Any SpawnerChild component is told to die before the object is destroyed.
		if (spawner_child)
			spawner_child.DieImmediately();
		Object.Destroy(gameObject);
	}
}

[System.Serializable]
public class VoltWalkerAnimationController : MonsterAnimationController {
	public YieldInstruction WaitForDieAnimation() {
		// The wait lasts as long as the die clip, which is looked up by name.
		return new WaitForSeconds(this.animations.GetAnimation(VoltWalkerAnimations.die.name).length);
	}
}

[System.Serializable]
public class VoltWalkerAnimations : MonsterAnimations {
	[System.NonSerialized]
	public static MonsterAnimation deliver = new MonsterAnimation() {name = "deliver"};
	[System.NonSerialized]
	public static MonsterAnimation die = new MonsterAnimation() {name = "die"};
}
