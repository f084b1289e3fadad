/*
 * Runs a staged boss fight. In the first stage a repeating eye beam fires while four shield pieces
 * are broken. A mega beam charge follows, then the main body is charged up three times, each full
 * charge costing one life, and the last one leads into a fall sequence. Update reads shared flags
 * such as bossActive, falling, rotateShield, outerShieldRotate and currentCharge, which the
 * sequences set and clear. Timed steps are chained through Delay coroutines, so StopAllCoroutines
 * cancels every pending step and the resetting flag blocks any that are still waiting. Awake must
 * run before Reset, because Reset restores the collider states and shield piece positions that
 * Awake records.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Boo.Lang;


[Serializable]
public partial class OrbBoss : SceneBehaviour {

	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	[NonSerialized]
	public static OrbBoss 							boss;

	public bool 									testMode = false;
	public bool										startAtFall = false;
	public OrbSecondaryMusicTrigger					secondaryMusicController;
	public CameraRail								fallingRail;
	public CameraRail								mainRail;
	public Renderer[]								eyeDiskScleraPieces;
	public ShieldPiece[]							outerLayerPieces;
	/// <summary>
	/// Rotation speed in degrees per second, shared by RotateShield and the outer shield spin.
	/// Sequences set it to 50, -50 or 1, and it is restored to 30.
	/// </summary>
	public float									shieldRotateSpeed				= 30;
	public float									outerLayerExplosionForce		= 70;
	public float									eyeChargeMultiplier				= 1;
	/// <summary>
	/// Seconds from the start of the fall until input is unblocked and the eye closes; the damage
	/// sound plays 0.5 seconds earlier.
	/// </summary>
	public float									lengthOfFallSequence			= 10f;
	public Renderer									scleraOverlayRed;
	public Renderer									scleraOverlayBlue;
	public Renderer									mainBodyChargeOverlay;
	public Transform								pupilIrisAnchor;
	public OrbPupil									pupil;
	public Animation								eyeShield;
	public Transform								eyeShieldRoot;
	public Transform								eyeShieldOuterRoot;
	public GameObject								eyeBeam;
	public Animation								eyeBeamAnim;
	public GameObject								eyeMegaBeam;
	public Animation								sidePushers;
	public OrbFallSpring							springConstraint;
	public Animation 								fallEndLightFade;
	public GameObject[]								thingsToDeleteAfterFallEnd;
	public exSpriteAnimation						electricOrbAnimation;
	public ParticleSystem							shakeParticles;
	public ParticleSystem							loopingHurtParticles;
	public ParticleSystem							fallingParticles;
	public exSpriteAnimation						cable1;
	public exSpriteAnimation						cable2;
	public exSpriteAnimation						cable3;
	public exSpriteAnimation						sparkExplosionLeft;
	public exSpriteAnimation						sparkExplosionRight;
	public exSpriteAnimation						sparkExplosionMid;
	public exSpriteAnimation						dyingExplosion1;
	public exSpriteAnimation						dyingExplosion2;
	public AudioSource								frameRotationSource;
	public AudioSource								damagePsshSource;
	/// <summary>
	/// Largest change of the sclera texture offset per frame. Beams scale it by 0.33 and the final
	/// fall divides it by 3.5; originalScleraSpeed holds the value to restore.
	/// </summary>
	public float 									scleraMovementSpeed				= 0.007f;
	private float 									scleraXTarget;
	private float									scleraYTarget;
	private bool									canMoveSclera					= false;
	private bool									bossActive						= false;
	/// <summary>
	/// Starts at 4 and counts down in ShieldPieceExploded; reaching 0 moves the fight to stage 2.
	/// </summary>
	private int										shieldPiecesLeft				= 4;
	private bool									rotateShield					= false;
	private bool									outerShieldRotate				= false;
	/// <summary>
	/// While true, staff contact adds charge in OnTriggerStay and charge decays at 4 per second
	/// instead of 14.
	/// </summary>
	private bool									mainBodyCanRecieve;
	/// <summary>
	/// Once true, Update stops writing the red sclera alpha from the charge, so the fall sequence
	/// can hold it at 1.
	/// </summary>
	private bool									falling							= false;
	private bool									rotateShieldPreBoss				= false;
	private Vector3									eyeShieldRotTarget				= new Vector3(0f, 0f, 0f);
	private Vector3[]								outerLayerOriginPositions;
	private float									originalScleraSpeed;
	private Vector3 								originalPosition;
	private Transform								outerLayerPieceParent;
	/// <summary>
	/// Charge built up by the staff. Above 50 it triggers OnEyeFullCharge; it drives the overlay
	/// alphas, smoke rate and hum volume.
	/// </summary>
	private float									currentCharge;
	/// <summary>
	/// Counts down from 3 in stage 3: 2 breaks the first cable, 1 the second, and 0 starts the
	/// fall.
	/// </summary>
	private int										livesLeft						= 3;
	private OrbSounds								localSoundConfig;
	private AudioSourcePool							audioSources;

	private Material[]								eyeDiskMats;

	private AudioSource								spinningAttackSource;
	public OrbStaffReciever[]						eyeStaffRecievers;
	public Animation 								magnetArms;
	public GameObject								floorKillField;
	public GameObject								sidePusherObject;
	public Collider 								mainBodyKillZone;
	public Animation								blackOverlay;
	public Animation								chargeBeamAttack;
	public GameObject								gorbIdleParent;
	public Animation								gorbIdle;
	public Animation								gorb;
	public ParticleSystem							smokeParticles;
	public ParticleSystem							chargeSmoke;
	public FlippableAttractor[]						flippableMagnets;
	public exSpriteAnimation[]						lightningOverlayArms;
	public ParticleSystem							crashParticlesLeft;
	public ParticleSystem							crashParticlesRight;

	/// <summary>
	/// Set by Reset and cleared by StartBossFight; while true, Waiter drops every delayed callback
	/// when its timer ends.
	/// </summary>
	private bool resetting;
	private bool starting;

	private Transform								debrisSpawnPosition;
	private Boo.Lang.List<GameObject> 				activeDebris;

	public AudioSource								beamSoundSource;
	private Camera 									_gorbCamera;
	/// <summary>
	/// Looks up Camera.main on first use, or again after the cached camera is destroyed.
	/// </summary>
	public Camera 									gorbCamera { get {
		if(!_gorbCamera) _gorbCamera = Camera.main;
		return _gorbCamera;
	} }

	private bool dead;

	/// <summary>
	/// Pairs a collider with the enabled state it had in Awake, so Reset can put it back.
	/// </summary>
	[Serializable]
	public class ColliderState {
		public Collider collider;
		public bool enabled;

		public ColliderState(Collider col, bool en) {
			collider 	= col;
			enabled 	= en;
		}
	} private ColliderState[] colliderStates;

	/// <summary>
	/// Wraps an Action as an ICallable, so that Delay can take plain delegates; the call arguments
	/// are ignored and null is returned.
	/// </summary>
	private class DelayedAction : ICallable {
		private readonly Action action;

		public DelayedAction(Action action) {
			this.action = action;
		}

		public object Call(object[] args) {
			action();
			return null;
		}
	}

	public void Awake() {
		// Passing true includes colliders on inactive children, so their states are also recorded
		// and restored.
		var allColliders = gameObject.GetComponentsInChildren(typeof(Collider), true);
		colliderStates = new ColliderState[allColliders.Length];
		for(int i=0;i<allColliders.Length;i++) {
			Collider c = allColliders[i] as Collider;
			colliderStates[i] = new ColliderState(c, c.enabled);
		}

		audioSources = GetComponent<AudioSourcePool>();
		localSoundConfig = SoundConfig.config.bosses.orb;

		originalPosition = transform.position;

		// Both sclera overlays start fully transparent; Update fades them in once the boss is
		// active.
		Color redScleraOverlayColor = scleraOverlayRed.material.color;
		redScleraOverlayColor.a = 0;
		scleraOverlayRed.material.color = redScleraOverlayColor;
		Color blueScleraOverlayColor = scleraOverlayBlue.material.color;
		blueScleraOverlayColor.a = 0;
		scleraOverlayBlue.material.color = blueScleraOverlayColor;

		ResetAnimations();

		originalScleraSpeed = scleraMovementSpeed;

		boss = this;

		eyeDiskMats = new Material[eyeDiskScleraPieces.Length];

		// Scleras must have seperate materials made at runtime so they can animate screen space offsets independantly
		for(int i=0; i<eyeDiskScleraPieces.Length; i++) {
			eyeDiskMats[i] = eyeDiskScleraPieces[i].material;
		}

		// The smoke system is kept playing with emission off, so later code only has to toggle
		// enableEmission and set emissionRate to show smoke.
		chargeSmoke.Play();
		chargeSmoke.enableEmission = false;

		SetMainChargeAlpha(0);

		// Records each piece's local position, so Reset can return pieces that EndMegaBeamCharge
		// or FakeGoToFall blew away.
		outerLayerOriginPositions = new Vector3[outerLayerPieces.Length];
		for(int i=0; i < outerLayerPieces.Length; i++) {
			outerLayerOriginPositions[i] = outerLayerPieces[i].rigidbody.transform.localPosition;
		}
	}

	/// <summary>
	/// Does nothing once the saved game shows the boss as defeated. Otherwise it plays the wake-up
	/// animations, switches on the magnets, opens the shield and starts the first beam loop.
	/// </summary>
	public void StartBossFight() {
		if(dead) return;

		starting = true;

		OrbBlackout.instance.StartFight();
		secondaryMusicController.FadeInSecondaryMusic();
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.WakeUp);

		gorb.Play("gorbAwaken");
		magnetArms.Play("magnetArmsAwaken");
		gorbIdleParent.animation.Play("gorbIdle");
		blackOverlay.Play("gorb light fade in");
		gorbCamera.animation.Play("Quake");
		StaticMagnetsTurnOn();
		foreach(var receiver in eyeStaffRecievers) receiver.StartBossFight();

		SetStage(1);
		// Cleared after the Delay calls above are queued. Waiter only checks the flag when a timer
		// ends, so these callbacks still run.
		resetting = false;

		Delay(0.5f, delegate {
			eyeShield.Play("eyeShieldOpen");
		});

		// Pre-fight swing of the shield: at 50 degrees per second for 0.7 seconds it turns about
		// 35 degrees toward the +180 target. The negative speed then moves it away from the target
		// at the same rate for 0.7 seconds, and after that the target returns to 0.
		Delay(1.4f, delegate {
			rotateShieldPreBoss = true;
			eyeShieldRotTarget = new Vector3(eyeShieldRoot.eulerAngles.x, eyeShieldRoot.eulerAngles.y, eyeShieldRoot.eulerAngles.z + 180f);
			shieldRotateSpeed = 50;

			Delay(0.7f, delegate {
				shieldRotateSpeed = -50;
			});

			Delay(1.4f, delegate {
				shieldRotateSpeed = 30;
				rotateShieldPreBoss = false;
				frameRotationSource.Stop();
				eyeShieldRotTarget = new Vector3(0f, 0f, 0f);
			});
		});

		// Once the shield opening clip has finished, the eye starts tracking the player, and 3
		// seconds later the first beam fires.
		Delay(eyeShield["eyeShieldOpen"].length, delegate {
			canMoveSclera = true;
			bossActive = true;
			pupil.StartMovement();

			Delay(3, delegate { // how long before firing
				float delay = 2f;

				// Editor-only shortcut. With livesLeft set to 1, OnEyeFullCharge leads to
				// SetStage(3), which takes livesLeft to 0 and goes straight to the fall branch.
				if(startAtFall && Application.isEditor) {
					foreach(var receiver in eyeStaffRecievers) receiver.Explode();
					livesLeft = 1;
					sidePusherObject.animation.Play("SidePushers");
					cable1.PlayDefault();
					cable2.PlayDefault();
					OnEyeFullCharge();
					FakeGoToFall();
					
				} else BeamAttack((int)delay); // first firing of the beam
			});
		});


	}

	/// <summary>
	/// Returns the boss to its pre-fight state. It is also called on scene exit.
	/// </summary>
	public void Reset() {
		ResetTransform();
		ResetAnimations();
		ResetEyeBeam();
		ResetEyeMegaBeam();
		StaticMagnetsReset();

		// Every Delay runs as a coroutine on this behaviour, so this cancels all pending timed
		// steps, the beam loop, the fade-in and the crash sound loop.
		StopAllCoroutines();
		secondaryMusicController.StopSecondaryMusic();
		shieldRotateSpeed = 30;
		OrbSparkController.controller.StopAllSparks();
		OrbBlackout.instance.ResetFight();
		FloorReset();
		CameraController.LeaveRail(fallingRail);
		Animation camAnimation = CameraController.controller.cam.animation;
		camAnimation.Play("QuakeRotationReset");
		springConstraint.GoOffline();
		frameRotationSource.Stop();
		damagePsshSource.Stop();
		shakeParticles.Stop();
		fallingParticles.Stop();

		if(beamSoundSource) beamSoundSource.Stop();
		if(spinningAttackSource) spinningAttackSource.Stop();

		// BOSS RESET VARS
		falling 					= false;
		rotateShieldPreBoss 		= false;
		chargeSmoke.enableEmission	= false;
		mainBodyKillZone.enabled	= false;

		// Blocks any delayed callback that is started after this point until StartBossFight clears
		// the flag.
		resetting					= true;
		mainBodyCanRecieve 			= false;
		livesLeft 					= 3;
		currentCharge 				= 0;
		SetMainChargeAlpha(0);

		canMoveSclera 				= false;
		bossActive 					= false;
		starting 					= false;
		scleraXTarget				= 0;
		scleraYTarget				= 0;
		scleraMovementSpeed 		= 0.007f;


		shieldPiecesLeft 											= 4;
		eyeShieldRoot.eulerAngles 									= new Vector3(0f, 0f, 0f);
		Vector3 outerRootAngles 									= eyeShieldOuterRoot.eulerAngles;
		outerRootAngles.z 											= 0f;
		eyeShieldOuterRoot.eulerAngles 								= outerRootAngles;

		Color redScleraOverlayColor 								= scleraOverlayRed.material.color;
		redScleraOverlayColor.a 									= 0;
		scleraOverlayRed.material.color 							= redScleraOverlayColor;
		Color blueScleraOverlayColor 								= scleraOverlayBlue.material.color;
		blueScleraOverlayColor.a 									= 0;
		scleraOverlayBlue.material.color							= blueScleraOverlayColor;

		eyeShieldRotTarget 											= new Vector3(0f, 0f, 0f);
		rotateShield 												= false;
		outerShieldRotate 											= false;

		// Makes each outer piece kinematic again without gravity and puts it back at its recorded
		// position.
		for(int i = 0; i < outerLayerPieces.Length; i++) {
			outerLayerPieces[i].rigidbody.gameObject.SetActive(true);
			outerLayerPieces[i].rigidbody.useGravity = false;
			outerLayerPieces[i].rigidbody.isKinematic = true;
			outerLayerPieces[i].rigidbody.transform.localPosition = outerLayerOriginPositions[i];
		}

		// Restores every collider to its Awake state, undoing the mass disable in stage 3.
		for(int i=0; i<colliderStates.Length; i++) {
			colliderStates[i].collider.enabled = colliderStates[i].enabled;
		}

		for(int i=0; i<lightningOverlayArms.Length; i++) {
			lightningOverlayArms[i].Stop();
			lightningOverlayArms[i].SetDefaultSprite();
		}
	}

	/// <summary>
	/// Only hides the side pusher's renderer and collider; its animation state is left as it is.
	/// </summary>
	public void ResetSidePushers() {
		sidePusherObject.renderer.enabled = false;
		sidePusherObject.collider.enabled = false;
	}
	
	public void ResetEyeBeam() {
		eyeBeam.SetActive(false);
		// The sound is faded out rather than cut, and only if a beam source is assigned.
		if(beamSoundSource) SoundConfig.fade_out(gameObject, beamSoundSource);
	}

	public void ResetEyeMegaBeam() {
		eyeMegaBeam.animation.Play("MegaBeamReset");
		eyeBeam.SetActive(false);
	}

	public void ResetTransform() {
		transform.position = originalPosition;
	}
	
	public void ResetAnimations() {
		magnetArms.Play("magnetArmsReset");
		eyeShield.Play("eyeShieldReset");
		gorbIdleParent.animation.Play("gorbIdleReset");
		blackOverlay.Play("gorb light fade out");
		gorb.Play("orbBossReset");

		sidePusherObject.animation.Play("SidePushersReset");
		floorKillField.animation.Play("floorKillFieldReset");
		eyeMegaBeam.animation.Play("MegaBeamReset");

		cable1.SetDefaultSprite();
		cable2.SetDefaultSprite();
		cable3.SetDefaultSprite();
	}

    /// <summary>
    /// Runs the per-frame visuals: the pre-fight shield swing, the charge overlays and decay, eye
    /// tracking and the shield rotations.
    /// </summary>
    public void Update() {
		if (rotateShieldPreBoss) RotateShield();

		if (bossActive) {
			if (!falling) {
				Color redScleraOverlayColor = scleraOverlayRed.material.color;
				// Red alpha reaches full at a charge of 40; for example, a charge of 20 gives an
				// alpha of 0.5.
				redScleraOverlayColor.a = currentCharge / 40f;
				scleraOverlayRed.material.color = redScleraOverlayColor;
			}

			SetMainChargeAlpha(currentCharge / 100f);

			Color blueScleraOverlayColor = scleraOverlayBlue.material.color;
			// PingPong swings between 0 and 2.4 over time, so the blue alpha pulses between 0.1
			// and 0.5.
			blueScleraOverlayColor.a = 0.1f + (Mathf.PingPong(Time.time, 2.4f) / 6f);
			scleraOverlayBlue.material.color = blueScleraOverlayColor;

			if (currentCharge > 0) {
				damagePsshSource.loop = true;
				SoundConfig.play(damagePsshSource, localSoundConfig.damagePssh);
				// The hum volume follows the charge, clamped to 0.1–0.5; a charge of 20 gives
				// 0.25, and any charge of 40 or more gives 0.5.
				damagePsshSource.volume = Mathf.Clamp(currentCharge / 80f, 0.1f, 0.5f);

				chargeSmoke.emissionRate = currentCharge;

				// Decay per second. A charge of 50 drains in about 3.6 seconds at 14 per second,
				// or in 12.5 seconds at 4 per second while the body can receive charge.
				float curChargeDropTime = 14;
				if(mainBodyCanRecieve) curChargeDropTime = 4;
				
				currentCharge -= Time.deltaTime * curChargeDropTime;
				
				if (currentCharge > 43) {
					string randomElectricAnimation = "";
					if (!electricOrbAnimation.IsPlaying(randomElectricAnimation)) {
						electricOrbAnimation.PlayDefault();
					}
				}
			} else if (damagePsshSource.isPlaying) damagePsshSource.Stop();

			if (canMoveSclera == true) {
				LookAtPlayerSclera();

				Vector2 scleraOffset = new Vector2(scleraXTarget, scleraYTarget);

				// Moves each material's offset toward the shared target by at most
				// scleraMovementSpeed per frame, so every sclera piece follows the same target.
				for(int i=0; i<eyeDiskMats.Length; i++)
					eyeDiskMats[i].mainTextureOffset = Vector2.MoveTowards(eyeDiskMats[i].mainTextureOffset, scleraOffset, scleraMovementSpeed);
			}

			if (rotateShield) {
				RotateShield();
			}

			if (outerShieldRotate) {
				if (!electricOrbAnimation.IsPlaying(string.Empty)) {
					electricOrbAnimation.PlayDefault();
				}

				// The target is always 180 degrees ahead of the current angle, so this never
				// arrives and instead spins the outer ring at shieldRotateSpeed for as long as
				// outerShieldRotate is true.
				Vector3 eyeShieldOuterLayerRotTartget = new Vector3(eyeShieldOuterRoot.eulerAngles.x, eyeShieldOuterRoot.eulerAngles.y, eyeShieldOuterRoot.eulerAngles.z + 180f);
				eyeShieldOuterRoot.eulerAngles = Vector3.MoveTowards(eyeShieldOuterRoot.eulerAngles, eyeShieldOuterLayerRotTartget, shieldRotateSpeed * Time.deltaTime);
			}
		}
	}

	/// <summary>
	/// Plays the looping rotation sound while the inner shield turns toward eyeShieldRotTarget.
	/// Arrival is judged on the z angle only.
	/// </summary>
	public void RotateShield() {
		if(!frameRotationSource.isPlaying) {
			frameRotationSource.loop = true;
			SoundConfig.play(frameRotationSource, localSoundConfig.frameRotateLoop);
		}
		eyeShieldRoot.eulerAngles = Vector3.MoveTowards(eyeShieldRoot.eulerAngles, eyeShieldRotTarget, shieldRotateSpeed * Time.deltaTime);

		// Once within 1 degree of the target, the shield stops rotating and plays the stop sound.
		if(Mathf.Abs(eyeShieldRoot.eulerAngles.z - eyeShieldRotTarget.z) < 1f) {
			rotateShield = false;
			frameRotationSource.Stop();
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.frameRotateStop);
		}
	}

	/// <summary>
	/// Maps the player's offset from the boss to a texture offset. Within 12 units the offset is
	/// distance/150, so 6 units gives 0.04. Beyond 12 it is clamped to ±0.08, which matches the
	/// value at exactly 12. When there is no player, the old targets are kept.
	/// </summary>
	public void LookAtPlayerSclera() {
		if(Player.player) {
			float xDist = TargetXDist(Player.player.transform.position);
			float yDist = TargetYDist(Player.player.transform.position);
			
			if(xDist > 12) scleraXTarget = 0.08f;
			else if(xDist < -12) scleraXTarget = -0.08f;
			else scleraXTarget = (xDist/150) * 1.0f;
			
			if(yDist > 12) scleraYTarget = 0.08f;
			else if(yDist < -12) scleraYTarget = -0.08f;
			else scleraYTarget = (yDist/150) * 1.0f;
		}

	}

	/// <summary>
	/// The player's x offset from the boss in world units; it is positive when the target has the
	/// larger x.
	/// </summary>
	public float TargetXDist(Vector3 target) {
		float xDist = 0;

		xDist = target.x - transform.position.x;
		return xDist;
	}

	/// <summary>
	/// The player's y offset from the boss in world units; it is positive when the target is
	/// higher.
	/// </summary>
	public float TargetYDist(Vector3 target) {
		float yDist = 0;
		
		yDist = target.y - transform.position.y;
		return yDist;
	}

	/// <summary>
	/// Fires one regular beam and schedules the next shot itself, so the loop runs until
	/// StopAllCoroutines cancels it.
	/// </summary>
	public void BeamAttack(int delay) {
		ResetEyeBeam();
		eyeBeam.SetActive(true);
		eyeBeamAnim.animation.Play("fadeInBeam");
		pupil.MakePupilLarger();
		pupil.PauseJitter();
		pupil.LookAtMovementHalfSpeed();

		// Slows eye tracking while the beam is firing; it is restored to originalScleraSpeed when
		// the beam ends.
		scleraMovementSpeed *= 0.33f;
		StartCoroutine(BeamFadeInn());

		Delay(0.1f, delegate {
			SoundConfig.play(beamSoundSource, localSoundConfig.beam);

			Delay(3, delegate {
				pupil.ResumeMovement();

				scleraMovementSpeed = originalScleraSpeed;

				ResetEyeBeam();
				pupil.MakePupilSmaller();
				pupil.LookAtMovementNormalSpeed();
				pupil.ResumeJitter();

				
				// One cycle lasts 0.1 + 3 + delay + 1.57 seconds: 6.67 seconds with a delay of 2,
				// and 4.67 seconds with a delay of 0.
				Delay(delay + 1.57f, delegate {
					BeamAttack(delay);
				});
			});
		});

	}

	/// <summary>
	/// Only clears the regular beam; the delay argument is not read.
	/// </summary>
	public void BeamAttackFalling(int delay) {
		ResetEyeBeam();
	}

	/// <summary>
	/// Raises the beam alpha by 0.015 every 0.02 seconds. Once the alpha reaches 0.5 it jumps to 1
	/// and the beam collider is enabled. Starting from an alpha of 0, this takes 34 steps, about
	/// 0.68 seconds.
	/// </summary>
	public IEnumerator BeamFadeInn() {
		Material mat = eyeBeam.renderer.material;
		float fadeInAmount = mat.color.a+0.015f; // Creates a little delay before the beam starts growing
		Color beamColor = mat.color;
		beamColor.a = fadeInAmount;
		mat.color = beamColor;
		yield return new WaitForSeconds(0.02f);
		if(mat.color.a >= 0.5f) {
			beamColor = mat.color;
			beamColor.a = 1;
			mat.color = beamColor;
			eyeBeam.collider.enabled = true;
		} else StartCoroutine(BeamFadeInn());
	}

	/// <summary>
	/// Both beams are cleared first, whichever stage is entered.
	/// </summary>
	public void SetStage(int stage) {
		ResetEyeBeam();
		ResetEyeMegaBeam();
		
		if(stage == 1) {
			Delay(1.5f, delegate {
			});
		} // The ball is charging for the big ass attack
		else if(stage == 2) {
			chargeSmoke.enableEmission = false;
			// Cancels the running beam loop and any pending steps before the mega beam charge
			// starts.
			StopAllCoroutines();
			
			eyeShield.Play("eyeLidsOpen");
			
			StartMegaBeamCharge();
		} else if(stage == 3) {
			ResetEyeMegaBeam();
			
			eyeShield.Play("eyeLidsCloseHurt");
			magnetArms.Play("magnetArmsShake");
			magnetArms.Play("magnetArmsDown");

			// Each call in stage 3 costs one life, and the branches below run the damage effects
			// for the new count.
			livesLeft--;
			if(livesLeft == 2) {
				gorbCamera.animation.Play("Quake");
				shakeParticles.Play();
				sidePusherObject.animation.Play("SidePushers");
				cable1.PlayDefault();
				gorb.Play("LostCable1");
				sparkExplosionLeft.PlayDefault();
				ElectricalExplosionSound();
				OrbSparkController.controller.SparkOn(1);
			}
			else if(livesLeft == 1) { // Explode farthest away cable
				gorbCamera.animation.Play("Quake");
				shakeParticles.Play();
				cable2.PlayDefault();
				gorb.Play("LostCable2");
				sparkExplosionRight.PlayDefault();
				ElectricalExplosionSound();
				OrbSparkController.controller.SparkOn(2);
			}
			else if(livesLeft == 0) { // Fall
				Debug.Log("LivesLeft 0, setstage3");
				StaticMagnetsTurnOff();
				gorbCamera.animation.Play("Quake");

				shakeParticles.Play();
				gorb.Play("LostCable3");
				OrbSparkController.controller.SparkOn(3);
				
				// Just for fun, slow down the eyeball when it's falling
				scleraMovementSpeed /= 3.5f;
				pupil.LookAtMovementFalling();
				
				
				// Prevent the player from being damaged while it's charging,
				// Or they'll just have to hide between attacks, because their health will be 0 upon firing
				foreach(var state in colliderStates) state.collider.enabled = false;
			}
			
			// After the first two lives the floor kill field attack follows. After the last, the
			// fall is left to other callers.
			if(livesLeft != 0) FloorKillfieldAttack();
		}
	}
	
    /// <summary>
    /// Timeline: the shield turns 180 degrees, the kill field turns on at 1.5 seconds, and the beam
    /// loop restarts at 3.5 seconds. At 3.9 seconds rotation stops, the field turns off and the
    /// main body can receive charge again.
    /// </summary>
    public void FloorKillfieldAttack()
	{
		rotateShield = true;
		outerShieldRotate = false;
		eyeShieldRotTarget = new Vector3(eyeShieldRoot.eulerAngles.x, eyeShieldRoot.eulerAngles.y, eyeShieldRoot.eulerAngles.z + 180f);
		
		Delay(1.5f, delegate {
			floorKillField.animation.Play("floorKillFieldTurnOn");

			Delay(2f, delegate {
				float delay = 1f;
				eyeShield.Play("eyeLidsOpen");
				BeamAttack((int)delay);
			});

			
			Delay(2.4f, delegate {
				Debug.Log("Stopping shield rotation");
				rotateShield = false;
				frameRotationSource.Stop();
				SoundConfig.play(audioSources.GetIdle(), localSoundConfig.frameRotateStop);
				mainBodyCanRecieve = true;
				floorKillField.animation.Play("floorKillFieldTurnOff");
				magnetArms.Play("magnetArmsUp");
			});
		});
	}
	
	public void FloorKillfieldOnlineSound() {
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.floorKillfieldCharge);
	}
	
	public void FloorKillfieldOfflineSound() {
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.floorKillfieldOff);
	}
	
	/// <summary>
	/// Handles one broken shield piece. It cancels all pending steps and the beam, then either
	/// starts stage 2 on the last piece or turns the shield and restarts the beam.
	/// </summary>
	public void ShieldPieceExploded() {
		// Because StopAllCoroutines below also cancels the timed end of the pre-fight swing, that
		// swing is ended here so the shield doesn't keep turning at ±50.
		if(rotateShieldPreBoss) {
			shieldRotateSpeed = 30;
			rotateShieldPreBoss = false;
			frameRotationSource.Stop();
			eyeShieldRotTarget = new Vector3(0f, 0f, 0f);
		}

		
	
		StopAllCoroutines();
		ResetEyeBeam();
		smokeParticles.Play();
		shieldPiecesLeft--;


		if(shieldPiecesLeft <= 0) {
			StopAllCoroutines();
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.frameRotateStop);
			frameRotationSource.Stop();
			rotateShield = false;
			pupil.WasHit();
			pupil.LookAtMovementNormalSpeed();
			pupil.ResumeJitter();
			scleraMovementSpeed = originalScleraSpeed ;
			SetStage(2);
		}
		else {
			gorb.Play("DamageShake");
			rotateShield = true;
			outerShieldRotate = false;

			// Each hit adds 180 degrees to the previous target and wraps values above 360; for
			// example, a target of 270 becomes 90.
			float hurtRot = eyeShieldRotTarget.z + 180f;
			if(hurtRot > 360f) hurtRot -= 360f;
			eyeShieldRotTarget = new Vector3(eyeShieldRotTarget.x, eyeShieldRotTarget.y, hurtRot);
		}

		gorbCamera.animation.Play("Quake");
		magnetArms.Play("magnetArmsShake"); // Lil shake
		eyeShield.Play("eyeLidsCloseHurt");
		
		// Skipped when the last piece breaks, because SetStage(2) takes over from there.
		if(shieldPiecesLeft >= 1) {
			Delay(eyeShield["eyeLidsCloseHurt"].length, delegate {
				// The gap shrinks as pieces are lost: 3 left gives (int)1.5 = 1, 2 left gives 1,
				// and 1 left gives (int)0.5 = 0.
				BeamAttack((int)(2 * ((float)shieldPiecesLeft / 4f)));
			});
		}
	}

	public void ShieldPieceExplosionSound() {
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.eyeShieldExplode);
	}
	
	/// <summary>
	/// Called for each collider staying in the trigger. While the body can receive charge, staff
	/// contact adds charge and keeps the damage shake going.
	/// </summary>
	public void OnTriggerStay(Collider col) {
		if (mainBodyCanRecieve) {
			StaffChargeHand staffcharge = col.GetComponent<StaffChargeHand>();
			
			if (staffcharge) {
				// Restarting the timer on every contact means the shake stops 0.15 seconds after
				// contact ends. Stopping by name only works for coroutines started by name, which
				// is why both calls use the string.
				StopCoroutine("ShakeStopTimer");
				StartCoroutine("ShakeStopTimer");
				
				Animation camAnimation = CameraController.controller.cam.animation;
				
				if(!gorb.IsPlaying("DamageLoop")) gorb.Play("DamageLoop");
				
				// Main body shake
				if (!camAnimation.IsPlaying("QuakeLooping")) {
					camAnimation.Play("QuakeLooping");
					camAnimation["QuakeLooping"].enabled = true;
					loopingHurtParticles.transform.position = col.transform.position;
					loopingHurtParticles.enableEmission = true;
				}
				
				// Each contact step adds 0.1 times eyeChargeMultiplier, or 0.5 times it in editor
				// test mode. With a multiplier of 1 that is 501 steps past the threshold of 50,
				// not counting decay.
				float chargeGain = 0.1f * (testMode && Application.isEditor ? 5f : 1f) * eyeChargeMultiplier;
				currentCharge += chargeGain;
				chargeSmoke.enableEmission = true;
				
				if (currentCharge > 50) {
					OnEyeFullCharge();
				}
			}
		}
	}
	
	public IEnumerator ShakeStopTimer() {
		yield return new WaitForSeconds(0.15f);
		StopShake();
	}
	
	private void StopShake() {
		Animation camAnimation = CameraController.controller.cam.animation;
		camAnimation.CrossFade("QuakeRotationReset", 0.1f);
		loopingHurtParticles.enableEmission = false;
		gorb.Play("orbBossReset");
	}
	
	/// <summary>
	/// Clearing mainBodyCanRecieve first stops OnTriggerStay from adding more charge or firing this
	/// again while stage 3 runs.
	/// </summary>
	public void OnEyeFullCharge() {
		Debug.Log("Charge is full");
		
		mainBodyCanRecieve = false;
	
		eyeBeam.SetActive(false);
		StopAllCoroutines();
		
		StopShake();
		
		if(beamSoundSource) beamSoundSource.Stop();

		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.gettingDamaged);

		// Continue gameplay
		pupil.WasHit();
		pupil.LookAtMovementNormalSpeed();
		pupil.ResumeJitter();
		
		SetStage(3); // Shut down
	}
	

	
	public void ElectricalExplosionSound() {
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.electricalExplosion);
	}
	
	/// <summary>
	/// Runs f after delay seconds on a coroutine of this behaviour, so StopAllCoroutines cancels
	/// it.
	/// </summary>
	public void Delay(float delay, ICallable f) {
		StartCoroutine(Waiter(delay, f));
	}

	private void Delay(float delay, Action f) {
		Delay(delay, new DelayedAction(f));
	}
	
	/// <summary>
	/// The resetting flag is checked when the timer ends, not when the step is queued.
	/// </summary>
	public IEnumerator Waiter(float delay, ICallable f) {
		yield return new WaitForSeconds(delay);
		if(!resetting)
			f.Call(new object[0]);
	}
	
	public override void OnSceneExit() {
		Reset();
	}
	
	public void SetVisibility(GameObject target, bool state) {
		foreach(Renderer r in target.transform.GetComponentsInChildren<Renderer>()) {
			r.enabled = state;
		}
	}
	
	public void SetTangibility(GameObject target, bool state) {
		foreach(Collider c in target.transform.GetComponentsInChildren<Collider>()) {
			c.enabled = state;
		}
	}
	
	/// <summary>
	/// True sets each attractor under target to Positive and false sets it to Neutral; there is no
	/// Negative option.
	/// </summary>
	public void SetMagnets(GameObject target, bool state) {
		foreach(Attractor a in target.transform.GetComponentsInChildren<Attractor>()) {
			if(state) a.SetCharge(Charge.Positive);
			else a.SetCharge(Charge.Neutral);
		}
	}

    /// <summary>
    /// Runs the final fall. The camera moves to the falling rail, the crash and electric loops
    /// start, and the eye opens and fires beams. Near lengthOfFallSequence seconds everything is
    /// stopped and input is unblocked.
    /// </summary>
    public void StartFallSequence()
    {
		Color redScleraOverlayColor = default(Color);
		float redScleraOverlayAlpha = 0;

		// Deferring the work to a coroutine lets the StopAllCoroutines inside cancel everything
		// queued earlier, while the steps queued after it are kept.
		Delay(0, delegate {
			StopAllCoroutines();

			CameraController.EnterRail(fallingRail);
			CameraController.LeaveRail(mainRail);

			StartCoroutine(FakeLoopElectricAnimation());

			frameRotationSource.Stop();

			chargeSmoke.enableEmission = true;
			chargeSmoke.emissionRate = currentCharge;
			
			springConstraint.GoOnline();
			
			fallingParticles.Play();
        
			magnetArms.Play("magnetArmsFalling");
			
			StartCoroutine(RandomlyPlayCrashSound());

			Delay(1.4f, delegate {
				pupil.StartMovement();
				eyeShield.Play("eyeLidsOpen");
				// Once falling is set, Update leaves the red alpha alone, so the value of 1 set
				// below stays in place.
				falling = true;

				redScleraOverlayAlpha = 1;
				redScleraOverlayColor = scleraOverlayRed.material.color;
				redScleraOverlayColor.a = redScleraOverlayAlpha;
				scleraOverlayRed.material.color = redScleraOverlayColor;

				Delay(eyeShield["eyeLidsOpen"].length, delegate {
					float delay = 1f;
					BeamAttack((int)delay);
				});
			});
				
			// With the default of 10, the damage sound plays at 9.5 seconds and the shutdown at 10
			// seconds, counted from the deferred start.
			Delay(lengthOfFallSequence - 0.5f, delegate {
				SoundConfig.play(audioSources.GetIdle(), localSoundConfig.gettingDamaged);

				Delay(0.5f, delegate {
					StopAllCoroutines();
					ResetEyeBeam();
					pupil.Reset();

					PlayerInputController.controller.BlockNone();
					
					eyeShield.Play("eyeLidsClose");
				});
			});
		});
    } 

	/// <summary>
	/// Waits a random 0 to 1.9 seconds, plays a crash with a quake, then starts itself again until
	/// the coroutines are stopped. Waits longer than 0.95 seconds use the left particles and
	/// shorter ones the right, so each side is picked about half the time.
	/// </summary>
	public IEnumerator RandomlyPlayCrashSound() {
		float waitTime = UnityEngine.Random.value * 1.9f;

		yield return new WaitForSeconds(waitTime);

		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.orbFalllingCrash);
		CameraController.controller.cam.animation.Play("Quake");

		if (waitTime > 0.95f) crashParticlesLeft.Play();
		else crashParticlesRight.Play();

		StartCoroutine(RandomlyPlayCrashSound());
	}
	
	/// <summary>
	/// Replays the default electric animation every time the named clip's length passes, until the
	/// coroutines are stopped.
	/// </summary>
	public IEnumerator FakeLoopElectricAnimation() {		
		electricOrbAnimation.PlayDefault();
		
		yield return new WaitForSeconds(electricOrbAnimation.GetAnimation("VoltWalkerBallOrb").length);
		
		StartCoroutine(FakeLoopElectricAnimation());
	}

	/// <summary>
	/// Destroys the objects listed for removal, plays the smash sound and hands both rails to the
	/// sequence controller.
	/// </summary>
	public void EndFallSequence()
	{
		Debug.Log("EndFallSequence starting");
		foreach(GameObject g in thingsToDeleteAfterFallEnd) {
			Destroy(g);
		}

		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.finalSmashIntoTower);

		OlegOrbSequence.controller.Play(fallingRail, mainRail);
	}

	public void FloorOpen()
	{
		OrbFloorController.controller.OpenFloor();
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.breakFloor);
	
		// The camera look is reset 0.05 seconds after the floor opens rather than on the same
		// call.
		Delay(0.05f, delegate {
			ResetPlayerLook();
		});
	}
	
	public void ResetPlayerLook() {
		PlayerInputController.controller.ResetCameraLook();
	}
	
	public void FloorReset() {
		OrbFloorController.controller.ResetFloor();
	}

    public void CableMidBreak() {
		sparkExplosionMid.PlayDefault();
		ElectricalExplosionSound();
		cable3.PlayDefault();
	}

    public void DetachArms() {
    }
    
    // Camera rotation state triggered by gorb
    public void SetDebrisLevel(int level) {
    	// Stopping first makes Quake restart from the beginning even if it is already playing; the
    	// level argument is not read.
    	CameraController.controller.cam.animation.Stop();
    	CameraController.controller.cam.animation.Play("Quake");
		shakeParticles.Play();
	}
	
	public void EyelidsOpenSound() {
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.eyelidsOpen);
	}

	public void EyelidsCloseSound() {
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.eyelidsClose);
	}
	
	public void CloseEyeLids() {
		eyeShield.Play("eyeLidsClose");
	}

	public void OpenEyeLids() {
		eyeShield.Play("eyeLidsOpen");
	}
	
	public void ResetLookAtPosition() {
		pupil.ResetPupilPosition();
	}

    public void OnBossDie() {
	}
	
	/// <summary>
	/// Loads the save. If this boss is marked as defeated, it sets dead, poses the side pushers at
	/// the end of their animation and deactivates the boss object.
	/// </summary>
	public void Start() {
		SavedGame.Load(
			delegate(SavedGameState s) {
				if((s.defeatedBosses & Boss.GuerickesOrb) != 0) {
					dead = true;
					sidePusherObject.animation.Play("SidePushers");
					sidePusherObject.animation["SidePushers"].normalizedTime = 1;
					gameObject.SetActive(false);
				}
			}
		);
	}
	
	/// <summary>
	/// Starts the fight only when it isn't active, isn't already starting and the shield isn't
	/// mid-opening, so repeated triggers don't start it twice.
	/// </summary>
	public void TryStart() {
		if(!bossActive && !starting && !eyeShield.IsPlaying("eyeShieldOpen")) {
			StartBossFight();
		}
	}

	/// <summary>
	/// Only the alpha of the material's _TintColor is changed; its RGB is kept.
	/// </summary>
	public void SetMainChargeAlpha(float alpha) {
		Color tintColor = mainBodyChargeOverlay.material.GetColor("_TintColor");
		tintColor.a = alpha;
		mainBodyChargeOverlay.material.SetColor("_TintColor", tintColor);
	}
	
	public void DyingExplosion1() {
		dyingExplosion1.PlayDefault();
	}
	
	public void DyingExplosion2() {
		dyingExplosion2.PlayDefault();
	}
	/// <summary>
	/// Flickers each magnet off, on and off, each at a random time between 0.5 and about 1.17
	/// seconds. After 0.3 seconds it starts each lightning arm within a further 0.2 seconds.
	/// </summary>
	public void StaticMagnetsTurnOff() {
		for(int i=0; i<flippableMagnets.Length; i++) {
			// Copies the loop variable, so each callback uses its own magnet rather than the final
			// value of i.
			int index = i;
			Delay(0.5f + UnityEngine.Random.value / 1.5f, delegate {
				SoundConfig.play(audioSources.GetIdle(), localSoundConfig.magnetTurnOn);

				flippableMagnets[index].TurnOff();
				Delay(0.1f, delegate {
					flippableMagnets[index].TurnOn();
					
					Delay(0.2f, delegate {
						flippableMagnets[index].TurnOff();
					});
				});
			});
		}

		Delay(0.3f, delegate {
			foreach(var anim in lightningOverlayArms) {
				Delay(0.2f * UnityEngine.Random.value, delegate {
					anim.PlayDefault();
				});
			}
		});
	}
	
	/// <summary>
	/// Mirror of StaticMagnetsTurnOff: each magnet flickers on, off and on, ending switched on.
	/// </summary>
	public void StaticMagnetsTurnOn() {
		for(int i=0; i<flippableMagnets.Length; i++) {
			int index = i;
			Delay(0.5f + UnityEngine.Random.value / 1.5f, delegate {
				SoundConfig.play(audioSources.GetIdle(), localSoundConfig.magnetTurnOn);

				flippableMagnets[index].TurnOn();
				Delay(0.1f, delegate {
					flippableMagnets[index].TurnOff();
					
					Delay(0.2f, delegate {
						flippableMagnets[index].TurnOn();
					});
				});
			});
		}
	}
	
	/// <summary>
	/// Switches every magnet off at once, with no delays or sound.
	/// </summary>
	public void StaticMagnetsReset() {
		for(int i=0; i<flippableMagnets.Length; i++) {
			flippableMagnets[i].TurnOff();
		}
	}

	/// <summary>
	/// Starts the outer ring spin at 1 degree per second through Update.
	/// </summary>
	public void StartMegaBeamCharge() {
		outerShieldRotate = true;
		shieldRotateSpeed = 1;
		Debug.Log("SpinStart at time "+Time.time);
		// The source is kept, so Reset can stop the spinning sound.
		spinningAttackSource = audioSources.GetIdle();
		SoundConfig.play(spinningAttackSource, localSoundConfig.spinningAttack);
		gorb.Play("ChargeMegaBeam");
	}
	
	public void TurnOnMainBodyKillZone() {
		mainBodyKillZone.enabled = true;	
	}
	
	public void MegaBeamChargeUpSound() {
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.superBeamChargeUp);
	}
	
	/// <summary>
	/// Fires the mega beam 0.5 seconds after the call and keeps it on for the length of the
	/// MegaBeam clip. It then starts EndMegaBeamCharge, restores the eye and resumes the regular
	/// beam loop 2.57 seconds later.
	/// </summary>
	public void MegaBeamAttack() {
		Delay(0.5f, delegate {
			ResetEyeMegaBeam();
			eyeMegaBeam.SetActive(true);
			eyeMegaBeam.animation.Play("MegaBeam");
			pupil.MakePupilLarger();
			pupil.PauseJitter();
			pupil.LookAtMovementHalfSpeed();
			
			SoundConfig.play(beamSoundSource, localSoundConfig.superBeam);
			
			scleraMovementSpeed *= 0.33f;
			
			Delay(eyeMegaBeam.animation["MegaBeam"].length, delegate {
				SoundConfig.fade_out(gameObject, beamSoundSource);
				EndMegaBeamCharge();
				pupil.ResumeMovement();
				scleraMovementSpeed = originalScleraSpeed;
				ResetEyeMegaBeam();
				pupil.MakePupilSmaller();
				pupil.LookAtMovementNormalSpeed();
				pupil.ResumeJitter();
				OpenEyeLids();
				
				Delay(2.57f, delegate {
					float delay = 1f;
					BeamAttack((int)delay);
				});
			});
		});
	}
	
	/// <summary>
	/// Spins the ring down and removes the kill zone at once. Two seconds later it stops the spin,
	/// lets the body receive charge again and blows the outer pieces off.
	/// </summary>
	public void EndMegaBeamCharge() {
		gorb.Play("MegaBeamSpinDown");
		
		mainBodyKillZone.enabled = false;
		Delay(2f, delegate {
			gorb.Stop();
			// Blow that crap up
			outerShieldRotate = false;
			mainBodyCanRecieve = true;
			shieldRotateSpeed = 30;

			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.gettingDamaged);
			
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.spinningPiecesFallOff);
			foreach(ShieldPiece shieldPiece in outerLayerPieces) {
				shieldPiece.rigidbody.isKinematic = false;
				shieldPiece.rigidbody.useGravity = true;
				
				Vector3 forcePoint = shieldPiece.forcePoint.position;
				// The push grows with distance from the ring centre: with the default force of 70,
				// a force point 2 units out gets a force of 140.
				Vector3 explosionDirection = forcePoint - eyeShieldOuterRoot.position;
				Vector3 explosionCalculation = explosionDirection * outerLayerExplosionForce;
				
				shieldPiece.rigidbody.AddForce(explosionCalculation);
				
				Delay(0.3f, delegate {
					shieldPiece.particles.Play();
				});
				
				// Pieces are hidden 4 seconds later; Reset makes them active again and returns
				// them to their recorded positions.
				Delay(4f, delegate {
					shieldPiece.rigidbody.gameObject.SetActive(false);
				});
			}
		});
	}

	/// <summary>
	/// Blows the outer pieces off the same way EndMegaBeamCharge does, but immediately and without
	/// changing any fight flags.
	/// </summary>
	public void FakeGoToFall() {		
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.spinningPiecesFallOff);
		foreach(ShieldPiece shieldPiece in outerLayerPieces) {
			shieldPiece.rigidbody.isKinematic = false;
			shieldPiece.rigidbody.useGravity = true;
			
			Vector3 forcePoint = shieldPiece.forcePoint.position;
			Vector3 explosionDirection = forcePoint - eyeShieldOuterRoot.position;
			Vector3 explosionCalculation = explosionDirection * outerLayerExplosionForce;
			
			shieldPiece.rigidbody.AddForce(explosionCalculation);
			
			Delay(0.3f, delegate {
				shieldPiece.particles.Play();
			});
			
			Delay(4f, delegate {
				shieldPiece.rigidbody.gameObject.SetActive(false);
			});
		}
	}
}
