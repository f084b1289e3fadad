using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// A monster that hunts the player through the navigation nodes. Its MonsterNavigator hands it a
/// hint whenever the player or the predator changes node: Left/Right run that way and jump where a
/// JumpTrigger says so, LeftRun/RightRun (and LowLeft/LowRight) run that way past the jump
/// triggers, InRange goes for the player and bites when within attackRange, None gives the chase
/// up. It walks on its ContactAwareBody like a Monster: a force, capped by engine.maxForce, that
/// brings its momentum relative to the ground to engine.maxMomentum. Jumps, bites, giving up and
/// extraordinary animations end on their animation events (launch, attack, endGiveUp,
/// endExtraordinaryAnimation), or when their clip has run out for a model that lacks the event.
/// It faces left when its x scale is negative.
/// </summary>
[RequireComponent(typeof(ContactAwareBody))]
[RequireComponent(typeof(MonsterNavigator))]
[RequireComponent(typeof(AudioSourcePool))]
public partial class Predator {
	[Serializable]
	public class Animation {
		public string name;
		public AnimationSpace space;
	}

	/// <summary>
	/// Where an animation can play: on the ground, in the air, or anywhere (falling down dead).
	/// </summary>
	[Serializable]
	public enum AnimationSpace {
		Grounded,
		Airborne,
		Any
	}

	public static class PredatorAnimations {
		[NonSerialized]
		public static Predator.Animation idle = new Predator.Animation { name = "idle", space = AnimationSpace.Grounded };
		[NonSerialized]
		public static Predator.Animation run = new Predator.Animation { name = "run", space = AnimationSpace.Grounded };
		[NonSerialized]
		public static Predator.Animation launch = new Predator.Animation { name = "launch", space = AnimationSpace.Grounded };
		[NonSerialized]
		public static Predator.Animation jump = new Predator.Animation { name = "jump", space = AnimationSpace.Airborne };
		[NonSerialized]
		public static Predator.Animation climb = new Predator.Animation { name = "climb", space = AnimationSpace.Any };
		[NonSerialized]
		public static Predator.Animation attack = new Predator.Animation { name = "attack", space = AnimationSpace.Grounded };
		[NonSerialized]
		public static Predator.Animation give_up = new Predator.Animation { name = "give_up", space = AnimationSpace.Grounded };
		[NonSerialized]
		public static Predator.Animation faint = new Predator.Animation { name = "faint", space = AnimationSpace.Any };
		[NonSerialized]
		public static Predator.Animation death = new Predator.Animation { name = "death", space = AnimationSpace.Any };
	}

	protected enum PredatorState {
		Idle,
		Chasing,
		Launching,
		Airborne,
		Climbing,
		Attacking,
		GivingUp,
		Extraordinary,
		Dead
	}

	public PredatorEngine engine = new PredatorEngine { _maxForce = 40f, _maxMomentum = 4f };
	/// <summary>
	/// Upward speed given at the launch event.
	/// </summary>
	public float jumpSpeed = 8f;
	/// <summary>
	/// The bite reaches the player this far, horizontally and vertically, from the predator.
	/// </summary>
	public float attackRange = 1.5f;

	protected PredatorSounds localSoundConfig;

	protected PredatorState state = PredatorState.Idle;
	protected MonsterNavigationHint hint = MonsterNavigationHint.None;

	protected Transform localTransform;
	protected ContactAwareBody contactAwareBody;
	protected MonsterNavigator navigator;
	protected AudioSourcePool audioSources;
	protected UnityEngine.Animation animations;

	private Predator.Animation currentAnimation;
	private Predator.Animation pendingExtraordinary;
	private int phase;
	private bool jumpAllowed;
	private bool rainy;
	private Vector2[] _verts;

	public virtual void Awake() {
		localTransform = transform;
		localSoundConfig = SoundConfig.config.soldier;
		contactAwareBody = GetComponent<ContactAwareBody>();
		contactAwareBody.SetListener(this);
		navigator = GetComponent<MonsterNavigator>();
		navigator.Listen(this);
		audioSources = GetComponent<AudioSourcePool>();
		// The model, with its animation events, may sit on a child (GrueAnimationHandler).
		animations = GetComponentInChildren<UnityEngine.Animation>();
		foreach (MonoBehaviour part in GetComponentsInChildren<MonoBehaviour>())
			if (part is IPredatorPart)
				((IPredatorPart)part).predator = this;
		Play(PredatorAnimations.idle);
	}

	/// <summary>
	/// Local box corners, bottom-left, top-left, top-right, bottom-right; built once.
	/// </summary>
	public Vector2[] verts {
		get {
			if (_verts == null)
				_verts = MathOfPlanes.GetVertsFromBox(this);
			return _verts;
		}
	}

	public bool facingLeft {
		get { return localTransform.localScale.x < 0; }
	}

	#region movement
	public void FixedUpdate() {
		if (state == PredatorState.Dead)
			return;
		if (state == PredatorState.Chasing) {
			if (jumpAllowed && !IgnoresJumpTriggers(hint) && contactAwareBody.IsGrounded()) {
				Launch();
				return;
			}
			if (hint == MonsterNavigationHint.InRange) {
				Player player = Player.player;
				if (!player) {
					GiveUp();
					return;
				}
				FaceTowards(player.transform.position.x);
				if (InReach(player)) {
					Attack();
					return;
				}
			}
			Move(true);
		} else if (state == PredatorState.Airborne) {
			// Down on something that gave no ground contact of its own (a corner): landed.
			if (rigidbody.velocity.y <= 0f && contactAwareBody.IsGrounded()) {
				OnGroundContact();
				return;
			}
			// Keeps pressing on in the air, so a jump at a wall carries it onto the top.
			if (hint != MonsterNavigationHint.None)
				Move(false);
		} else if (state != PredatorState.Climbing) {
			Brake();
		}
	}

	/// <summary>
	/// Pushes towards maxMomentum in the facing direction, relative to the ground's speed so
	/// moving platforms carry it; in the air relative to standing still.
	/// </summary>
	private void Move(bool onGround) {
		float groundSpeed = 0f;
		if (onGround)
			groundSpeed = contactAwareBody.GetSurroundingsData(facingLeft).ground.speed.x;
		float momentum = rigidbody.mass * (rigidbody.velocity.x - groundSpeed);
		float target = facingLeft ? -engine.maxMomentum : engine.maxMomentum;
		float force = Mathf.Clamp((target - momentum) / Time.fixedDeltaTime, -engine.maxForce, engine.maxForce);
		rigidbody.AddForce(new Vector3(force, 0, 0));
	}

	/// <summary>
	/// Standing still: the same force, aimed at no momentum over the ground.
	/// </summary>
	private void Brake() {
		if (!contactAwareBody.IsGrounded())
			return;
		float groundSpeed = contactAwareBody.GetSurroundingsData(facingLeft).ground.speed.x;
		float momentum = rigidbody.mass * (rigidbody.velocity.x - groundSpeed);
		float force = Mathf.Clamp(-momentum / Time.fixedDeltaTime, -engine.maxForce, engine.maxForce);
		rigidbody.AddForce(new Vector3(force, 0, 0));
	}

	private void Face(bool left) {
		if (left != facingLeft) {
			Vector3 s = localTransform.localScale;
			s.x = -s.x;
			localTransform.localScale = s;
		}
	}

	private void FaceTowards(float x) {
		float dx = x - localTransform.position.x;
		if (Mathf.Abs(dx) > 0.01f)
			Face(dx < 0);
	}

	private bool InReach(Player player) {
		Vector3 d = player.transform.position - localTransform.position;
		return Mathf.Abs(d.x) <= attackRange && Mathf.Abs(d.y) <= attackRange;
	}

	private static bool IgnoresJumpTriggers(MonsterNavigationHint h) {
		return h == MonsterNavigationHint.LeftRun || h == MonsterNavigationHint.RightRun
			|| h == MonsterNavigationHint.LowLeft || h == MonsterNavigationHint.LowRight;
	}
	#endregion

	#region navigation (IMonsterNavigatorListener)
	public bool Grounded() {
		return contactAwareBody.IsGrounded();
	}

	/// <summary>
	/// Kept for when the current jump, bite or animation is over; acted on at once when idle or
	/// running.
	/// </summary>
	public void OnNewHint(MonsterNavigationHint h) {
		hint = h;
		if (state == PredatorState.Idle || state == PredatorState.Chasing)
			FollowHint();
	}

	/// <summary>
	/// None, or InRange with no living player (the nodes keep the place he died in), ends a
	/// chase.
	/// </summary>
	private void FollowHint() {
		if (hint == MonsterNavigationHint.None || hint == MonsterNavigationHint.InRange && !Player.player) {
			if (state == PredatorState.Chasing)
				GiveUp();
			return;
		}
		if (hint == MonsterNavigationHint.Left || hint == MonsterNavigationHint.LeftRun || hint == MonsterNavigationHint.LowLeft)
			Face(true);
		else if (hint == MonsterNavigationHint.Right || hint == MonsterNavigationHint.RightRun || hint == MonsterNavigationHint.LowRight)
			Face(false);
		if (state == PredatorState.Idle) {
			state = PredatorState.Chasing;
			PlaySound(hint == MonsterNavigationHint.InRange ? localSoundConfig.charge : localSoundConfig.startRun);
			Play(PredatorAnimations.run);
		}
	}

	/// <summary>
	/// Called every 0.1 s by a JumpTrigger while the predator stands in it; it launches when
	/// running on the ground along a hint that takes jump triggers.
	/// </summary>
	public void Jump() {
		jumpAllowed = true;
	}

	public void NoJump() {
		jumpAllowed = false;
	}
	#endregion

	#region phases
	private void Launch() {
		jumpAllowed = false;
		state = PredatorState.Launching;
		PlaySound(localSoundConfig.jump);
		PlayPhase(PredatorAnimations.launch, endLaunch);
	}

	/// <summary>
	/// Animation event: the feet leave the ground.
	/// </summary>
	public void endLaunch() {
		if (state != PredatorState.Launching)
			return;
		Vector3 v = rigidbody.velocity;
		v.y = jumpSpeed;
		rigidbody.velocity = v;
		state = PredatorState.Airborne;
		Play(PredatorAnimations.jump);
	}

	private void Attack() {
		state = PredatorState.Attacking;
		PlaySound(localSoundConfig.attack);
		PlayPhase(PredatorAnimations.attack, endAttack);
	}

	/// <summary>
	/// Animation event: the jaws close. The player dies if still within reach and eatable.
	/// </summary>
	public void endAttack() {
		if (state != PredatorState.Attacking)
			return;
		Player player = Player.player;
		if (player && InReach(player) && player.CanGetEaten())
			player.Die(CauseOfDeath.Eaten);
		BackToIdle();
	}

	private void GiveUp() {
		state = PredatorState.GivingUp;
		PlayPhase(PredatorAnimations.give_up, endGiveUp);
	}

	/// <summary>
	/// Animation event of the give-up animation: one of the three give-up sounds.
	/// </summary>
	public void giveUpSound() {
		switch (UnityEngine.Random.Range(0, 3)) {
			case 0: PlaySound(localSoundConfig.chaseGiveUp); break;
			case 1: PlaySound(localSoundConfig.chaseGiveUp2); break;
			default: PlaySound(localSoundConfig.chaseGiveUp3); break;
		}
	}

	public void endGiveUp() {
		if (state != PredatorState.GivingUp)
			return;
		PlaySound(localSoundConfig.idle);
		BackToIdle();
	}

	/// <summary>
	/// None here; Nikolai has his lever pull.
	/// </summary>
	public virtual Predator.Animation ExtraOridnaryAnimation(int index) {
		return null;
	}

	/// <summary>
	/// Plays ExtraOridnaryAnimation(index) in place of the chase: at once when the predator is in
	/// the animation's space, else as soon as it gets there (a grounded one on landing).
	/// </summary>
	public void extraordinaryAnimation(int index) {
		Predator.Animation a = ExtraOridnaryAnimation(index);
		if (a == null || state == PredatorState.Dead)
			return;
		if (a.space == AnimationSpace.Any || a.space == space) {
			pendingExtraordinary = null;
			state = PredatorState.Extraordinary;
			PlayPhase(a, endExtraordinaryAnimation);
		} else {
			pendingExtraordinary = a;
		}
	}

	public void endExtraordinaryAnimation() {
		if (state != PredatorState.Extraordinary)
			return;
		BackToIdle();
	}

	/// <summary>
	/// After a phase: an extraordinary animation waiting for this space, else the hint.
	/// </summary>
	private void BackToIdle() {
		state = PredatorState.Idle;
		Play(PredatorAnimations.idle);
		if (pendingExtraordinary != null && (pendingExtraordinary.space == space || pendingExtraordinary.space == AnimationSpace.Any)) {
			state = PredatorState.Extraordinary;
			Predator.Animation a = pendingExtraordinary;
			pendingExtraordinary = null;
			PlayPhase(a, endExtraordinaryAnimation);
			return;
		}
		FollowHint();
	}

	protected AnimationSpace space {
		get { return contactAwareBody.IsGrounded() ? AnimationSpace.Grounded : AnimationSpace.Airborne; }
	}
	#endregion

	#region ledges (IPredator)
	/// <summary>
	/// A part of the predator touched a ledge in the air: it hangs on, and after the climb
	/// animation stands on the ledge's corner, just past it on the side it faces, and runs on.
	/// </summary>
	public void ledgeLand(Ledge l) {
		if (state != PredatorState.Airborne)
			return;
		state = PredatorState.Climbing;
		PlaySound(localSoundConfig.landLedge);
		PlaySound(localSoundConfig.climbLedge);
		rigidbody.velocity = Vector3.zero;
		rigidbody.isKinematic = true;
		Vector3 corner = l.transform.position;
		PlayPhase(PredatorAnimations.climb, delegate {
			if (state != PredatorState.Climbing)
				return;
			BoxCollider box = (BoxCollider)collider;
			Vector3 scale = localTransform.lossyScale;
			float bottom = (box.center.y - box.size.y * 0.5f) * Mathf.Abs(scale.y);
			float halfWidth = box.size.x * 0.5f * Mathf.Abs(scale.x);
			localTransform.position = new Vector3(corner.x + (facingLeft ? -1 : 1) * (halfWidth + 0.05f), corner.y - bottom + 0.02f, localTransform.position.z);
			rigidbody.isKinematic = false;
			BackToIdle();
		});
	}
	#endregion

	#region contacts (IContactAware)
	/// <summary>
	/// Lands from a jump or fall; a predator that came down without one (dropped in) takes up an
	/// extraordinary animation that waited for the ground.
	/// </summary>
	public void OnGroundContact() {
		if (state == PredatorState.Airborne) {
			PlaySound(localSoundConfig.landGround);
			BackToIdle();
		} else if (pendingExtraordinary != null && (state == PredatorState.Idle || state == PredatorState.Chasing)) {
			BackToIdle();
		}
	}

	public void OnGroundContactLost() {
		if (state == PredatorState.Idle || state == PredatorState.Chasing) {
			state = PredatorState.Airborne;
			Play(PredatorAnimations.jump);
		}
	}

	public void OnFrontContact() {
		if (state == PredatorState.Airborne)
			PlaySound(localSoundConfig.landWall);
	}

	public void OnCeilingContact() {}
	#endregion

	#region death (IVulnerable)
	public bool Die(CauseOfDeath cod) {
		return Die(cod, false);
	}

	/// <summary>
	/// Faints or dies where it is; a predator already down only goes down again when forced.
	/// </summary>
	public bool Die(CauseOfDeath cod, bool force) {
		if (state == PredatorState.Dead && !force)
			return false;
		state = PredatorState.Dead;
		phase++;
		pendingExtraordinary = null;
		if (rigidbody.isKinematic)
			rigidbody.isKinematic = false;
		if (cod == CauseOfDeath.Faint) {
			PlaySound(localSoundConfig.faint);
			Play(PredatorAnimations.faint);
		} else {
			PlaySound(localSoundConfig.death);
			Play(PredatorAnimations.death);
		}
		return true;
	}
	#endregion

	#region sound and rain (IRainAware)
	/// <summary>
	/// Animation event.
	/// </summary>
	public void footstepSound() {
		PlaySound(rainy ? localSoundConfig.footstepsRainy : localSoundConfig.footsteps);
	}

	public void SetRainyGraphical(bool r) {}

	public void SetRainyAudible(bool r) {
		rainy = r;
	}

	/// <summary>
	/// Dropped rather than queued while every pooled source is busy.
	/// </summary>
	protected void PlaySound(SoundGroupMany sound) {
		if (localSoundConfig != null && !audioSources.Busy())
			SoundConfig.play(audioSources.GetIdle(), sound, SoundPriority.NearbyObject(localTransform.position));
	}
	#endregion

	#region animation
	protected bool Play(Predator.Animation a) {
		currentAnimation = a;
		if (!animations || !animations[a.name])
			return false;
		animations.CrossFade(a.name);
		return true;
	}

	/// <summary>
	/// Plays the animation of a phase; end runs when the clip has run out unless the phase ended
	/// (on its event) or changed before.
	/// </summary>
	private void PlayPhase(Predator.Animation a, Action end) {
		int token = ++phase;
		float length = 0f;
		if (Play(a))
			length = animations[a.name].length;
		StartCoroutine(EndPhaseAfter(token, length, end));
	}

	private IEnumerator EndPhaseAfter(int token, float length, Action end) {
		yield return new WaitForSeconds(length);
		if (token == phase)
			end();
	}
	#endregion
}
