using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player character. Its PlayerInputController feeds it the buttons, its ContactAwareBody
/// tells it about ground, walls and ceiling, and it moves by setting its Rigidbody's velocity; its
/// Attractor is its own charge, which the suit and forced charges set. It faces by the sign of
/// its x scale, so the hands and the grab hand on its front side turn with it. The Animation with
/// its events sits on the child that carries the AnimationHandler. Player.player is the one that
/// lives; a death hands the respawn to the last checkpoint entered, which spawns a new one.
/// </summary>
[Serializable]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(Rigidbody))]
public class Player : MonoBehaviour, IPlayerInputResponder, IContactAware, IVulnerable, IRainAware {

	/// <summary>
	/// The living player; null from its death on.
	/// </summary>
	[NonSerialized]
	public static Player player;

	public static Vector3 position {
		get { return player.localTransform.position; }
	}

	#region members
	// Walking reaches walkSpeed in a tenth of a second; a jump at jumpSpeed rises about 2.5 units
	// under the standard gravity (7 * 7 / (2 * 9.81)).
	public float walkSpeed = 4f;
	public float walkAcceleration = 40f;
	public float airAcceleration = 20f;
	public float jumpSpeed = 7f;
	/// <summary>
	/// Letting go of jump within the controller's short jump window keeps this share of the rise.
	/// </summary>
	public float shortJumpFactor = 0.5f;
	public float ledgeJumpSpeed = 6f;
	public float wallLaunchSpeed = 4f;
	public float cameraHeight = 1f;
	public float cameraLookDistance = 3f;
	public float wooshSpeed = 10f;
	public float blinkDistance = 4f;
	public float blinkCooldown = 0.6f;
	public float forcedChargeGrace = 0.5f;
	/// <summary>
	/// A charge button held this long with the staff starts its beam.
	/// </summary>
	public float staffHoldDelay = 0.3f;
	/// <summary>
	/// The dead body is removed after this, before the checkpoint's respawn (1.5 s).
	/// </summary>
	public float deathDuration = 1f;
	public Vector3 crownOffset = new Vector3(0f, 1.1f, 0f);

	public bool haveGlove;
	public bool haveBlink;
	public bool haveSuit;
	public bool haveStaff;

	[NonSerialized]
	public Checkpoint checkpoint;
	[NonSerialized]
	public bool climbUpForbidden;
	[NonSerialized]
	public bool inFlyZone;
	[NonSerialized]
	public bool wooshSoundsMuted;
	[NonSerialized]
	public bool ignoreKillZones;
	[NonSerialized]
	public Vector3 watchZoneTarget;
	[NonSerialized]
	public float watchZoneDuration = 2f;
	/// <summary>
	/// Counts down after each forced charge; while above zero the same charge is not delivered
	/// again.
	/// </summary>
	[NonSerialized]
	public float forcedChargeGracePeriod;

	Transform localTransform;
	Rigidbody body;
	BoxCollider box;
	ContactAwareBody contactAwareBody;
	PlayerInputController input;
	Attractor attractor;
	Animation playerAnimation;
	AudioSourcePool audioSources;
	PlayerSounds localSoundConfig;
	ForwardHand forwardHand;
	UpHand upHand;
	DownHand downHand;
	GrabHand grabHand;
	SuitRim suitRim;
	GameObject blinkMarker;
	GameObject blinkTargetMarker;
	AudioSource suitLoop;
	AudioSource forcedLoop;
	AudioSource staffLoop;
	List<AudioSource> pausedLoops = new List<AudioSource>();

	bool dead;
	bool grounded;
	bool airborne;
	bool walking;
	bool pushing;
	bool jumped;
	float jumpTime;
	bool holdingJumpButtonAfterJump;
	bool wooshPlayed;
	bool rainy;
	string currentAnimation;
	string actionAnimation;

	Ledge ledge;
	bool ledgeHanging;
	bool climbing;
	bool ledgeLandForbidden;
	float ledgeCooldownEnd;
	Vector3 climbFrom;
	Vector3 climbTo;
	float climbStart;
	float climbDuration;

	bool forcedWalk;
	float unblockTime;

	bool inWatchZone;
	bool watchIgnoresAnimations;

	ChargeHand punchingHand;
	string punchAnimation;

	bool suitToggled;
	bool suitCharging;
	Charge suitCharge;
	bool rimShown;

	bool forcedCharging;
	Charge forcedCharge;
	float forcedChargeEnd;

	StaffBeam staffBeam;
	StaffChargeHand staffHand;
	Charge staffCharge;
	bool staffButtonHeld;
	float staffButtonTime;
	RaycastHit staffHit;

	float nextBlinkTime;
	float blinkEnd;

	GameObject pickupObject;
	GameObject crown;
	#endregion

	#region unity callbacks
	public void Awake () {
		player = this;
		localTransform = transform;
		body = rigidbody;
		box = GetComponent<BoxCollider>();
		attractor = GetComponent<Attractor>();
		contactAwareBody = GetComponent<ContactAwareBody>();
		contactAwareBody.SetListener(this);
		input = GetComponent<PlayerInputController>();
		input.SetListener(this);
		audioSources = GetComponent<AudioSourcePool>();
		localSoundConfig = SoundConfig.config.player;

		playerAnimation = GetComponentInChildren<AnimationHandler>().animation;
		forwardHand = GetComponentInChildren<ForwardHand>();
		upHand = GetComponentInChildren<UpHand>();
		downHand = GetComponentInChildren<DownHand>();
		grabHand = GetComponentInChildren<GrabHand>();
		suitRim = GetComponentInChildren<SuitRim>();
		// The blink markers stay hidden until a blink shows them.
		blinkMarker = GetComponentsInChildren<Blink>(true)[0].gameObject;
		blinkTargetMarker = GetComponentsInChildren<BlinkTarget>(true)[0].gameObject;

		// The loops get their own object, so the pool on this one never hands them out.
		var loops = new GameObject("LoopingSounds");
		loops.transform.parent = localTransform;
		loops.transform.localPosition = Vector3.zero;
		suitLoop = NewLoop(loops);
		forcedLoop = NewLoop(loops);
		staffLoop = NewLoop(loops);
	}

	AudioSource NewLoop (GameObject o) {
		var s = o.AddComponent<AudioSource>();
		s.playOnAwake = false;
		s.loop = true;
		return s;
	}

	public void Start () {
		RestartIdleAnimation();
	}

	public void OnDestroy () {
		if (player == this) player = null;
		if (staffHand) Destroy(staffHand.gameObject);
	}

	public void FixedUpdate () {
		if (dead) return;

		forcedChargeGracePeriod = Mathf.Max(0f, forcedChargeGracePeriod - Time.fixedDeltaTime);
		if (forcedCharging && Time.time >= forcedChargeEnd) EndForcedCharge();

		if (staffButtonHeld && !staffBeam && Time.time >= staffButtonTime + staffHoldDelay) StartStaff();
		if (staffBeam) UpdateStaff();

		if (climbing) Climb();
		else if (ledgeHanging) Hang();
		else Move();

		UpdateAnimation();
	}
	#endregion

	#region walking and jumping
	/// <summary>
	/// On the ground the velocity follows the ground's, plus the walk; standing still, the
	/// ground's friction takes that share of the difference each step. In the air the walk only
	/// adds speed up to walkSpeed, so magnets and launches keep their momentum.
	/// </summary>
	void Move () {
		SurroundingsData surroundings = contactAwareBody.GetSurroundingsData(_turnedLeft());
		ContactData ground = surroundings.ground;
		grounded = ground.contact;
		if (grounded && Time.time > jumpTime + 0.1f) jumped = false;
		airborne = !grounded;

		int dir = input.moveRight ? 1 : (input.moveLeft ? -1 : 0);
		if (dir != 0) Face(dir);

		Vector3 v = body.velocity;
		if (grounded) {
			float groundSpeed = ground.speed.x;
			if (dir != 0) v.x = Mathf.MoveTowards(v.x, groundSpeed + dir * walkSpeed, walkAcceleration * Time.fixedDeltaTime);
			else v.x = Mathf.Lerp(v.x, groundSpeed, ground.friction);
		} else if (dir != 0 && dir * v.x < walkSpeed) {
			v.x = dir * Mathf.Min(dir * v.x + airAcceleration * Time.fixedDeltaTime, walkSpeed);
		}

		bool wasWalking = walking;
		walking = grounded && dir != 0;
		pushing = walking && contactAwareBody.CanPush(surroundings.frontDirection);
		// Stopping skids briefly, except on surfaces that keep the player's animation going.
		if (wasWalking && !walking && grounded && !ground.antiStop && actionAnimation == null) PlayAction("stop");
		else if (walking && actionAnimation == "stop") actionAnimation = null;

		// A jump counts on the ground and for a moment after leaving it, once per landing.
		if (input.jumpFixedOnce && !jumped && (grounded || contactAwareBody.GroundGracing())) {
			v.y = jumpSpeed + Mathf.Max(0f, ground.speed.y);
			Launch("launch", localSoundConfig.jumpGround);
		}
		if (holdingJumpButtonAfterJump && !input.jump) {
			holdingJumpButtonAfterJump = false;
			if (input.shortJump > 0 && v.y > 0) v.y *= shortJumpFactor;
		}

		if (grounded) {
			wooshPlayed = false;
		} else if (!wooshPlayed && !wooshSoundsMuted && v.magnitude > wooshSpeed) {
			wooshPlayed = true;
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.woosh, SoundPriority.PlayerPriority);
		}

		body.velocity = v;

		// Looking up or down is allowed only while standing.
		if (grounded && dir == 0) input.AllowCameraMod();
		else if (dir != 0) input.ResetCameraLook();
	}

	void Launch (string animationName, SoundGroupMany sound) {
		jumped = true;
		jumpTime = Time.time;
		holdingJumpButtonAfterJump = true;
		grounded = false;
		airborne = true;
		walking = false;
		PlayAction(animationName);
		SoundConfig.play(audioSources.GetIdle(), sound, SoundPriority.PlayerPriority);
	}

	void Face (int dir) {
		Vector3 scale = localTransform.localScale;
		scale.x = Mathf.Abs(scale.x) * dir;
		localTransform.localScale = scale;
	}

	int Facing () {
		return _turnedLeft() ? -1 : 1;
	}

	public bool _turnedLeft () {
		return localTransform.localScale.x < 0;
	}

	public bool Grounded () {
		return contactAwareBody.IsGrounded();
	}
	#endregion

	#region contacts
	public void OnGroundContact () {
		if (dead) return;
		if (airborne && !ledgeHanging && !climbing) {
			airborne = false;
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.landGround, SoundPriority.PlayerPriority);
		}
	}

	public void OnGroundContactLost () {
		if (dead || ledgeHanging || climbing) return;
		airborne = true;
	}

	public void OnFrontContact () {
		if (dead || !airborne) return;
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.landWall, SoundPriority.PlayerPriority);
	}

	public void OnCeilingContact () {
		if (dead) return;
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.landCeiling, SoundPriority.PlayerPriority);
	}
	#endregion

	#region ledges
	/// <summary>
	/// The grab hand touched a ledge: in the air, and unless forbidden or just let go, the player
	/// turns to it and hangs with the grab hand on it.
	/// </summary>
	public void ledgeLand (Ledge l) {
		if (dead || ledgeHanging || climbing || ledgeLandForbidden || Time.time < ledgeCooldownEnd) return;
		if (contactAwareBody.IsGrounded()) return;
		bool againstWall = contactAwareBody.CanPush(_turnedLeft() ? ContactAwareBody.Left : ContactAwareBody.Right);
		ledge = l;
		ledgeHanging = true;
		Face(l.transform.position.x > localTransform.position.x ? 1 : -1);
		body.velocity = Vector3.zero;
		body.isKinematic = true;
		PlaceAtLedge();
		jumped = false;
		holdingJumpButtonAfterJump = false;
		walking = false;
		actionAnimation = null;
		SoundConfig.play(audioSources.GetIdle(), againstWall ? localSoundConfig.landLedgeWall : localSoundConfig.landLedgeAir, SoundPriority.PlayerPriority);
	}

	public void letGoOfLedge () {
		if (!ledgeHanging) return;
		ReleaseLedge();
	}

	public bool IsLedgeHanging () {
		return ledgeHanging;
	}

	public void SetLedgeLandForbidden (bool forbidden) {
		ledgeLandForbidden = forbidden;
	}

	void ReleaseLedge () {
		ledgeHanging = false;
		ledge = null;
		body.isKinematic = false;
		airborne = true;
		grounded = false;
		// Keeps the grab hand, still on the ledge, from taking it again at once.
		ledgeCooldownEnd = Time.time + 0.4f;
	}

	/// <summary>
	/// Follows the ledge, so moving ledges carry the player.
	/// </summary>
	void PlaceAtLedge () {
		Vector3 p = ledge.transform.position - (grabHand.transform.position - localTransform.position);
		p.z = localTransform.position.z;
		localTransform.position = p;
	}

	/// <summary>
	/// Hanging: jump leaves the ledge upward, or off the wall when pushed away from it; down lets
	/// go; up or toward the wall climbs, unless climbing up is forbidden here.
	/// </summary>
	void Hang () {
		if (!ledge) {
			ReleaseLedge();
			return;
		}
		PlaceAtLedge();
		int dir = input.moveRight ? 1 : (input.moveLeft ? -1 : 0);
		if (input.jumpFixedOnce) {
			bool away = dir == -Facing();
			ReleaseLedge();
			Vector3 v = new Vector3(0f, ledgeJumpSpeed, 0f);
			if (away) {
				Face(dir);
				v.x = dir * wallLaunchSpeed;
				Launch("wallLaunch", localSoundConfig.jumpWall);
			} else {
				Launch("launch", localSoundConfig.jumpLedge);
			}
			body.velocity = v;
		} else if (input.moveDown) {
			ReleaseLedge();
		} else if ((input.moveUp || dir == Facing()) && !climbUpForbidden) {
			StartClimb();
		}
	}

	/// <summary>
	/// Climbs from the hanging place to standing on top, just past the ledge, over the length of
	/// the climb animation.
	/// </summary>
	void StartClimb () {
		ledgeHanging = false;
		climbing = true;
		climbFrom = localTransform.position;
		float scaleY = Mathf.Abs(localTransform.lossyScale.y);
		float bottom = (box.center.y - box.size.y * 0.5f) * scaleY;
		float halfWidth = box.size.x * 0.5f * Mathf.Abs(localTransform.lossyScale.x);
		Vector3 top = ledge.transform.position;
		climbTo = new Vector3(top.x + Facing() * (halfWidth + 0.05f), top.y - bottom + 0.02f, climbFrom.z);
		climbStart = Time.time;
		PlayAction("climb");
		climbDuration = playerAnimation["climb"].length;
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.climbLedge, SoundPriority.PlayerPriority);
	}

	void Climb () {
		float t = climbDuration > 0 ? (Time.time - climbStart) / climbDuration : 1f;
		// Up first, then over.
		Vector3 p = climbFrom;
		p.y = Mathf.Lerp(climbFrom.y, climbTo.y, Mathf.Clamp01(t * 2f));
		p.x = Mathf.Lerp(climbFrom.x, climbTo.x, Mathf.Clamp01(t * 2f - 1f));
		localTransform.position = p;
		if (t >= 1f) {
			climbing = false;
			ledge = null;
			body.isKinematic = false;
			body.velocity = Vector3.zero;
			airborne = false;
		}
	}
	#endregion

	#region camera and listener
	/// <summary>
	/// A little above the player, moved up or down while the controller looks there, and, once
	/// the player has stood still in a watch zone, eased toward its target over its duration.
	/// </summary>
	public Vector3 CameraTrackingPosition () {
		Vector3 point = localTransform.position + new Vector3(0f, cameraHeight, 0f);
		if (input.cameraUp) point.y += cameraLookDistance;
		else if (input.cameraDown) point.y -= cameraLookDistance;
		if (inWatchZone && input.watching) {
			float t = watchZoneDuration > 0 ? Mathf.Clamp01((Time.time - input.watchStart) / watchZoneDuration) : 1f;
			point = Vector3.Lerp(point, watchZoneTarget, Mathf.SmoothStep(0f, 1f, t));
		}
		return point;
	}

	public Vector3 MicTrackingPosition () {
		return localTransform.position;
	}

	/// <summary>
	/// Read live, so the areas always test the current box.
	/// </summary>
	public Vector2[] verts {
		get { return MathOfPlanes.GetVertsFromBox(this); }
	}
	#endregion

	#region movement blocks and watch zones
	public void WalkBlockedRight () {
		forcedWalk = true;
		input.BlockMoveRight();
	}

	public void WalkBlockedLeft () {
		forcedWalk = true;
		input.BlockMoveLeft();
	}

	public void StopForcedWalk () {
		if (!forcedWalk) return;
		forcedWalk = false;
		input.Unblock();
	}

	public void BlockMovement () {
		input.BlockNone();
	}

	public void UnBlockMovement () {
		forcedWalk = false;
		input.Unblock();
	}

	/// <summary>
	/// A later block for longer keeps the player blocked past this one's end.
	/// </summary>
	public void BlockMovementForSeconds (float seconds) {
		BlockMovement();
		unblockTime = Time.time + seconds;
		StartCoroutine(UnBlockMovementAt(unblockTime));
	}

	IEnumerator UnBlockMovementAt (float t) {
		yield return new WaitForSeconds(t - Time.time);
		if (unblockTime <= t) UnBlockMovement();
	}

	public void EnterWatchZone (bool ignorePlayerAnimations) {
		inWatchZone = true;
		watchIgnoresAnimations = ignorePlayerAnimations;
		input.AllowWatch();
	}

	public void LeaveWatchZone () {
		inWatchZone = false;
		input.ResetWatch();
	}
	#endregion

	#region animation
	/// <summary>
	/// A one-shot action (launch, punch, climb, pickup…) keeps the animation until it ends; then
	/// the state picks the loop.
	/// </summary>
	void UpdateAnimation () {
		if (punchingHand && !playerAnimation.IsPlaying(punchAnimation)) punchingHand = null;
		if (actionAnimation != null) {
			if (playerAnimation.IsPlaying(actionAnimation)) return;
			actionAnimation = null;
		}
		string next;
		if (ledgeHanging) next = "hang";
		else if (grounded) {
			if (walking) next = pushing ? "push" : "walk";
			else next = inWatchZone && input.watching && !watchIgnoresAnimations ? "watch" : "idle";
		}
		else next = body.velocity.y > 0 ? "jump" : "fall";
		PlayAnimation(next);
	}

	void PlayAnimation (string name) {
		if (currentAnimation == name && playerAnimation.IsPlaying(name)) return;
		playerAnimation.Play(name);
		currentAnimation = name;
	}

	/// <summary>
	/// Starts the one-shot from its beginning, even when it is playing.
	/// </summary>
	void PlayAction (string name) {
		playerAnimation.Stop(name);
		playerAnimation.Play(name);
		actionAnimation = name;
		currentAnimation = name;
	}

	void EndAction (string name) {
		if (actionAnimation != name) return;
		actionAnimation = null;
		if (!dead) UpdateAnimation();
	}

	public void RestartIdleAnimation () {
		actionAnimation = null;
		currentAnimation = null;
		playerAnimation.Stop();
		PlayAnimation("idle");
	}

	// Animation events, through the AnimationHandler.
	public void endLaunch () {
		EndAction("launch");
	}

	public void endWallLaunch () {
		EndAction("wallLaunch");
	}

	public void endPunchUp () {
		if (punchingHand == upHand) upHand.EndPunch();
	}

	public void endPunchForward () {
		if (punchingHand == forwardHand) forwardHand.EndPunch();
	}

	public void endPunchDown () {
		if (punchingHand == downHand) downHand.EndPunch();
	}

	public void footstepSound () {
		SoundConfig.play(audioSources.GetIdle(), rainy ? localSoundConfig.footstepsRainy : localSoundConfig.footstepsGround, SoundPriority.PlayerPriority);
	}

	public void footstepWallSound () {
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.footstepsWallStone, SoundPriority.PlayerPriority);
	}

	public void handstepSound () {
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.handsteps, SoundPriority.PlayerPriority);
	}

	public void SetRainyGraphical (bool r) {}

	public void SetRainyAudible (bool r) {
		rainy = r;
	}
	#endregion

	#region looping sounds
	public void PauseLoopingSounds () {
		foreach (AudioSource s in new AudioSource[] { suitLoop, forcedLoop, staffLoop }) {
			if (s.isPlaying) {
				s.Pause();
				pausedLoops.Add(s);
			}
		}
	}

	public void UnPauseLoopingSounds () {
		foreach (AudioSource s in pausedLoops) s.Play();
		pausedLoops.Clear();
	}

	void StartLoop (AudioSource loop, SoundGroupPolarized sound, Charge c) {
		loop.Stop();
		SoundConfig.play(loop, sound, c, SoundPriority.PlayerPriority);
	}

	void StopLoop (AudioSource loop) {
		loop.Stop();
		pausedLoops.Remove(loop);
	}
	#endregion

	#region death and checkpoints
	public bool Die (CauseOfDeath cod) {
		return Die(cod, false);
	}

	/// <summary>
	/// Kill zones pass over a player that ignores them, unless forced. The body stops where it is,
	/// the last checkpoint respawns a new player and the camera shows the death; the body is
	/// removed after deathDuration.
	/// </summary>
	public bool Die (CauseOfDeath cod, bool force) {
		if (dead) return false;
		if (ignoreKillZones && cod == CauseOfDeath.KillZone && !force) return false;
		dead = true;
		if (player == this) player = null;
		input.BlockNone();
		metaSuitCancelAttack();
		if (forcedCharging) EndForcedCharge();
		ledgeHanging = climbing = false;
		ledge = null;
		body.velocity = Vector3.zero;
		body.isKinematic = true;
		box.enabled = false;
		PlayAction("death");
		if (checkpoint) checkpoint.NewTarget();
		CameraController.Death();
		Destroy(gameObject, deathDuration);
		return true;
	}

	/// <summary>
	/// The checkpoint becomes the respawn point and is saved by its scene's index and its own.
	/// </summary>
	public void OnEnterCheckpoint (Checkpoint c, string scene, int index) {
		if (dead || c == checkpoint) return;
		checkpoint = c;
		SavedGame.SaveCheckpoint(SceneIndexRegister.GetIndex(scene), index);
	}
	#endregion

	#region glove
	/// <summary>
	/// Charge buttons punch with the glove, up or down while held, and with the staff a held
	/// button starts the beam; while the suit is toggled on they charge the suit instead.
	/// </summary>
	public void OnChargeButtonDown (Charge c) {
		if (dead) return;
		if (suitToggled) {
			StartSuitCharge(c);
			return;
		}
		Punch(c);
		if (haveStaff) {
			StopStaff();
			staffButtonHeld = true;
			staffButtonTime = Time.time;
			staffCharge = c;
		}
	}

	public void OnChargeButtonUp (Charge c) {
		if (suitCharging && suitCharge == c) StopSuitCharge();
		if (staffButtonHeld && staffCharge == c) {
			staffButtonHeld = false;
			StopStaff();
		}
	}

	/// <summary>
	/// The hand charges now and delivers at the punch event of its animation.
	/// </summary>
	void Punch (Charge c) {
		if (!haveGlove || ledgeHanging || climbing || punchingHand || crown) return;
		ChargeHand hand;
		SoundGroupTriPolarized sound;
		if (input.moveUp) {
			hand = upHand;
			punchAnimation = "punchUp";
			sound = localSoundConfig.punchUp;
		} else if (input.moveDown) {
			hand = downHand;
			punchAnimation = "punchDown";
			sound = localSoundConfig.punchDown;
		} else {
			hand = forwardHand;
			punchAnimation = "punchForward";
			sound = localSoundConfig.punchForward;
		}
		hand.charge = c;
		hand.BeginPunch();
		punchingHand = hand;
		PlayAction(punchAnimation);
		SoundConfig.play(audioSources.GetIdle(), sound, c, SoundPriority.PlayerPriority);
	}

	/// <summary>
	/// An attractor took the punch.
	/// </summary>
	public void OnPunchHit (Charge c) {
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.punchHitCharge, c, SoundPriority.PlayerPriority);
	}
	#endregion

	#region suit
	/// <summary>
	/// In toggle mode the suit button turns the suit on and off; while on, the charge buttons
	/// charge the player.
	/// </summary>
	public void OnSuitButton () {
		if (dead || !haveSuit) return;
		suitToggled = !suitToggled;
		input.suitToggledOn = suitToggled;
		SoundConfig.play(audioSources.GetIdle(), suitToggled ? localSoundConfig.suitOn : localSoundConfig.suitOff, SoundPriority.PlayerPriority);
		if (!suitToggled) StopSuitCharge();
		RefreshRim();
	}

	public void OnSuitCancel () {
		if (!suitToggled) return;
		suitToggled = false;
		input.suitToggledOn = false;
		StopSuitCharge();
		RefreshRim();
	}

	/// <summary>
	/// The suit buttons charge the player while held.
	/// </summary>
	public void OnSuitChargeButtonDown (Charge c) {
		if (dead || !haveSuit) return;
		StartSuitCharge(c);
	}

	public void OnSuitChargeButtonUp (Charge c) {
		if (suitCharging && suitCharge == c) StopSuitCharge();
	}

	void StartSuitCharge (Charge c) {
		if (suitCharging) StopSuitCharge();
		suitCharging = true;
		suitCharge = c;
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.suitStartCharge, c, SoundPriority.PlayerPriority);
		StartLoop(suitLoop, localSoundConfig.suitMaintainCharge, c);
		UpdateCharge();
		RefreshRim();
	}

	void StopSuitCharge () {
		if (!suitCharging) return;
		suitCharging = false;
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.suitLooseCharge, suitCharge, SoundPriority.PlayerPriority);
		StopLoop(suitLoop);
		UpdateCharge();
		RefreshRim();
	}

	/// <summary>
	/// The rim shows while the suit is on or charging; its colour follows the attractor.
	/// </summary>
	void RefreshRim () {
		bool show = suitToggled || suitCharging;
		if (show == rimShown) return;
		rimShown = show;
		if (show) suitRim.FadeIn();
		else suitRim.FadeOut();
	}

	/// <summary>
	/// A forced charge outranks the suit's; with neither the player is neutral.
	/// </summary>
	void UpdateCharge () {
		attractor.SetCharge(forcedCharging ? forcedCharge : (suitCharging ? suitCharge : Charge.Neutral));
	}

	/// <summary>
	/// Takes away the suit and the attacks, as a sequence that takes over the player does.
	/// </summary>
	public void metaSuitCancelAttack () {
		suitToggled = false;
		input.suitToggledOn = false;
		StopSuitCharge();
		staffButtonHeld = false;
		StopStaff();
		RefreshRim();
	}
	#endregion

	#region forced charge
	public bool CanGetForceCharged () {
		return !dead && Time.time >= blinkEnd;
	}

	/// <summary>
	/// Flowers, volt walkers and magnet balls charge the player for a while.
	/// </summary>
	public void SetForceCharge (Charge c, float duration) {
		bool fresh = !forcedCharging || forcedCharge != c;
		forcedCharging = true;
		forcedCharge = c;
		forcedChargeEnd = Time.time + duration;
		forcedChargeGracePeriod = forcedChargeGrace;
		if (fresh) {
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.forcedStartCharge, c, SoundPriority.PlayerPriority);
			StartLoop(forcedLoop, localSoundConfig.forcedMaintainCharge, c);
		}
		UpdateCharge();
	}

	void EndForcedCharge () {
		forcedCharging = false;
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.forcedLooseCharge, forcedCharge, SoundPriority.PlayerPriority);
		StopLoop(forcedLoop);
		UpdateCharge();
	}

	public bool CanGetPushed () {
		return !dead && !ledgeHanging && !climbing;
	}

	public bool CanGetEaten () {
		return !dead && Time.time >= blinkEnd;
	}
	#endregion

	#region staff
	Vector3 StaffOrigin () {
		return localTransform.position + new Vector3(0f, 0.3f, 0f);
	}

	/// <summary>
	/// The staff casts its beam straight up, or down while down is held: StaffBeam spreads its side
	/// rays along x, across a vertical beam.
	/// </summary>
	Vector3 StaffDirection () {
		return input.moveDown ? Vector3.down : Vector3.up;
	}

	/// <summary>
	/// The beam reaches from the staff to the first thing it hits; a pulsing charge hand at its end
	/// charges what is there.
	/// </summary>
	void StartStaff () {
		var handObject = new GameObject("StaffChargeHand", typeof(BoxCollider));
		handObject.layer = 2;
		staffHand = handObject.AddComponent<StaffChargeHand>();
		staffHand.charge = staffCharge;
		Vector3 direction = StaffDirection();
		staffHit = new RaycastHit();
		staffBeam = StaffBeam.CreateBeam(localTransform, localTransform.localScale, StaffOrigin(), direction, ref staffHit, staffCharge);
		PlaceStaffHand(direction);
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.staffStartCharge, staffCharge, SoundPriority.PlayerPriority);
		StartLoop(staffLoop, localSoundConfig.staffMaintainCharge, staffCharge);
	}

	void UpdateStaff () {
		Vector3 direction = StaffDirection();
		staffHit = new RaycastHit();
		staffBeam.Raycast(localTransform.localScale, StaffOrigin(), direction, ref staffHit, staffCharge);
		PlaceStaffHand(direction);
	}

	void PlaceStaffHand (Vector3 direction) {
		staffHand.transform.position = staffHit.collider ? staffHit.point : StaffOrigin() + direction * StaffBeam.range;
	}

	void StopStaff () {
		if (staffBeam) {
			Destroy(staffBeam.gameObject);
			staffBeam = null;
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.staffLooseCharge, staffCharge, SoundPriority.PlayerPriority);
			StopLoop(staffLoop);
		}
		if (staffHand) {
			Destroy(staffHand.gameObject);
			staffHand = null;
		}
	}
	#endregion

	#region blink
	/// <summary>
	/// Blinks up to blinkDistance ahead, through whatever is between, to the farthest free place;
	/// kill zones and checkpoints at the target are told the player arrived.
	/// </summary>
	public void OnBlinkButton () {
		if (dead || !haveBlink || ledgeHanging || climbing || crown || Time.time < nextBlinkTime) return;
		Vector3 from = localTransform.position;
		Vector3 to = from;
		for (float d = blinkDistance; d > 0f; d -= 0.25f) {
			Vector3 p = from + new Vector3(Facing() * d, 0f, 0f);
			if (FreeAt(p)) {
				to = p;
				break;
			}
		}
		if (to == from) return;
		nextBlinkTime = Time.time + blinkCooldown;
		blinkEnd = Time.time + 0.2f;
		localTransform.position = to;
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.blink, SoundPriority.PlayerPriority);
		StartCoroutine(ShowBlink(from, to));
		foreach (Collider c in Physics.OverlapSphere(to, BoxAt(to).extents.magnitude)) {
			c.SendMessage("OnPlayerEnter", this, SendMessageOptions.DontRequireReceiver);
			c.SendMessage("OnPlayerForceEnter", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	IEnumerator ShowBlink (Vector3 from, Vector3 to) {
		blinkMarker.SetActive(true);
		blinkTargetMarker.SetActive(true);
		blinkMarker.transform.position = from;
		blinkTargetMarker.transform.position = to;
		yield return new WaitForSeconds(0.3f);
		blinkMarker.SetActive(false);
		blinkTargetMarker.SetActive(false);
		blinkMarker.transform.localPosition = Vector3.zero;
		blinkTargetMarker.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// The player's box, slightly shrunk, placed at p.
	/// </summary>
	Bounds BoxAt (Vector3 p) {
		Vector3 scale = localTransform.lossyScale;
		scale = new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
		return new Bounds(p + Vector3.Scale(box.center, scale), Vector3.Scale(box.size, scale) * 0.9f);
	}

	bool FreeAt (Vector3 p) {
		Bounds b = BoxAt(p);
		foreach (Collider c in Physics.OverlapSphere(b.center, b.extents.magnitude)) {
			if (!c.isTrigger && !c.transform.IsChildOf(localTransform) && c.bounds.Intersects(b)) return false;
		}
		return true;
	}
	#endregion

	#region pickups
	public void PickUpGlove (GameObject objectToRemove) {
		haveGlove = true;
		PickUp(objectToRemove);
	}

	public void PickUpBlink (GameObject objectToRemove) {
		haveBlink = true;
		PickUp(objectToRemove);
	}

	public void PickUpSuit (GameObject objectToRemove) {
		haveSuit = true;
		PickUp(objectToRemove);
	}

	public void PickUpStaff (GameObject objectToRemove) {
		haveStaff = true;
		PickUp(objectToRemove);
	}

	/// <summary>
	/// The player stands for the pickup animation, whose event removes the object.
	/// </summary>
	void PickUp (GameObject objectToRemove) {
		pickupObject = objectToRemove;
		BlockMovement();
		PlayAction("pickup");
		StartCoroutine(EndPickUp(playerAnimation["pickup"].length));
	}

	IEnumerator EndPickUp (float seconds) {
		yield return new WaitForSeconds(seconds);
		OnRemovePickupObject();
		UnBlockMovement();
	}

	/// <summary>
	/// A glove is hidden, anything else destroyed.
	/// </summary>
	public void OnRemovePickupObject () {
		if (pickupObject) {
			Glove glove = pickupObject.GetComponent<Glove>();
			if (glove) glove.deactivate();
			else Destroy(pickupObject);
		}
		pickupObject = null;
	}
	#endregion

	#region crown
	/// <summary>
	/// The crown goes above the player's head and the controller keeps only walking; the crown
	/// animation throws it at its throw event.
	/// </summary>
	public void PickUpCrown (GameObject c) {
		if (dead || crown) return;
		crown = c;
		foreach (Collider col in crown.GetComponentsInChildren<Collider>()) col.enabled = false;
		crown.transform.parent = localTransform;
		crown.transform.localPosition = crownOffset;
		input.carryingCrown = true;
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.endscene_wear_crown, SoundPriority.PlayerPriority);
		PlayAction("crown");
	}

	public void ThrowCrown () {
		if (!crown) return;
		crown.transform.parent = null;
		Rigidbody crownBody = crown.rigidbody;
		if (crownBody) {
			crownBody.isKinematic = false;
			crownBody.velocity = new Vector3(Facing() * 3f, 5f, 0f);
		}
		crown = null;
		input.carryingCrown = false;
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.endscene_crown_toss, SoundPriority.PlayerPriority);
	}
	#endregion
}
