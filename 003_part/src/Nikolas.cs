/*
 * Runs one boss fight as a chain of timed steps. Getting protected starts a chase phase. A button
 * push ends the chase and starts shooting, which moves the fight one stage further each time. Each
 * bullet hit either hurts the boss and starts a new chase, or kills him in stage three. Every
 * delayed step goes through Delay, which starts a coroutine on this component, so
 * StopAllCoroutines in Reset cancels every pending step together. The flags shootModeActive and
 * stageState are shared by MainLoop, ChaseStop and OnCollisionEnter, and later callbacks check
 * them.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[Serializable]
public class Nikolas : SceneBehaviour, IStaffProtected, IPBListener {
    /// <summary>
    /// Awake sets this to the instance that woke most recently.
    /// </summary>
    [NonSerialized]
	public static Nikolas boss;
    /// <summary>
    /// This is the period of MainLoop. The turn animation is also timed to end exactly on this
    /// period.
    /// </summary>
    public float 					waitTimeBetweenShots = 2f;
	/// <summary>
	/// NewShot sets the vertical tilt to this value plus or minus half of randomAngleVariance. With
	/// 1.5 and 0.5, the tilt falls between 1.25 and 1.75.
	/// </summary>
	public float 					magnitudeOfFiringAngle = 1.5f;
	public float 					randomAngleVariance = 0.5f;
	public TrollBullet 				ballLightning;
	public TrollBullet 				ballLightningBlue;
	public Transform 				ballLightningSpawn;
	public NicoStageTwo				stage_two;
	public GameObject				chaseModePrefab;
	public GameObject				fallingPrefab;
	public Transform				chaseModeSpawnPoint;
	public Transform 				chaseModeInitialSpawn;
	public BoxCollider				killField;
	public exSpriteAnimation		spriteAnim;
	public exSpriteAnimation		muzzleFlashBlue;
	public exSpriteAnimation		muzzleFlashRed;
	public Renderer 				spriteRenderer;
	public GameObject 				chaseEnder;
	public GameObject				breakTile;
	public Animation				entryDoor;
	public Animation				exitDoor;
	public Animation				gunLocker;
	public SpringButton				gateButtonLeft, gateButtonRight, gateButtonMid;
	public PBTriggerDelay[] 		activationEffects;
	public PBTriggerDelay[] 		hurtEffects;
	public PBTriggerDelay[] 		deathEffects;
	public GameObject[] 			bossAliveObjects;
	public GameObject[] 			bossDeadObjects;
	public PBTrigger				animationResetObject;
	public OlegProtectiveGate[]		protGates;
	public Spawner [] 				spawners;
	public BoxCollider 				voltWalkerCleanupZone;
	public AmbienceTrigger			bossStartAmbience, bossEndAmbience;
	public NikolaiSounds 			localSoundConfig;
	public AudioSourcePool  		audioSources;

	public exSpriteAnimation		olegStartAnimator;
	public OlegSparkLoop			sparkLoop;
	public OlegWarningLightController warningLight;
	public PBTriggerDelay			level1Spawner;
	public PBTriggerDelay			level2Spawner;

	private GameObject				activeChaseMode;
	private Nikolai					activeChaseModeNikolai;
	private Vector3 				tiltSpeed;
	private bool 					shootModeActive = false;
	private bool					blue = false;
	/// <summary>
	/// Holds every bullet from NewShot until RemoveShot or RemoveShotAll takes it out.
	/// </summary>
	private List<TrollBullet>		shots = new List<TrollBullet> ();
	private System.Random 			rand;
	/// <summary>
	/// Counts shots fired in a row without turning. A value of 2 forces the next turn.
	/// </summary>
	private int						notTurnedShotCounter;
	private bool					isDefeated;
	private bool					leverAlreadyPulled;
	/// <summary>
	/// Decided after each shot animation and applied at the start of the next MainLoop.
	/// </summary>
	private bool					gonnaTurn;
	[Serializable]
	public enum Tilt {up, flat, down};
	/// <summary>
	/// NewShot cycles this value so the shots go level, then up, then down.
	/// </summary>
	protected Tilt tiltState = Tilt.flat;
	[Serializable]
	public enum Stage {one, two, three, zero};
	public Stage stageState = Stage.zero;
	private bool 					bossFightStarted = false;

	/// <summary>
	/// Replaces any audioSources set in the inspector with the pool on this same object.
	/// </summary>
	public void Awake() {
		boss = this;
		localSoundConfig = SoundConfig.config.bosses.nikolai;
	    audioSources = GetComponent<AudioSourcePool>();
	}

	/// <summary>
	/// The generator must exist before MainLoop or ChaseStop calls GetRandomBoolean.
	/// </summary>
	public void Start() {
		rand = new System.Random();
		ResetState();
	}

	public override void OnProtected() {
		StartBossFight();
	}

	/// <summary>
	/// Runs once per attempt, and never after defeat. Reset clears bossFightStarted so the fight
	/// can start again.
	/// </summary>
	public void StartBossFight() {
		if(!isDefeated && !bossFightStarted) {
	    	bossFightStarted = true;
	    	bossStartAmbience.Trig();
	    	// Mirrors the start animator to face a player on its left. Reset mirrors it back.
	    	if(Player.player.transform.position.x < olegStartAnimator.transform.position.x) {
		    	var scaleX = olegStartAnimator.transform.localScale.x * -1;
				var localScale = olegStartAnimator.transform.localScale ;
		    	localScale.x = scaleX;
				olegStartAnimator.transform.localScale = localScale;
	    	}
	   		olegStartAnimator.Play("idle_JuryRigging_Tween");
    		// After the jury-rigging animation ends, the animator is hidden and the first chase is
    		// spawned.
    		Delay(olegStartAnimator.GetAnimation("idle_JuryRigging_Tween").length, delegate {
    			olegStartAnimator.renderer.enabled = false;
	    		SpawnChaseMode(chaseModeInitialSpawn);
	    		entryDoor.Play("DoorCloseRight");
    		});
	   	}
	}

	/// <summary>
	/// Acts once per attempt. It needs activeChaseModeNikolai, which SpawnChaseMode sets, so it
	/// only works after a chase exists.
	/// </summary>
	public void StartLevelPulled(Transform animPoint) {
		if(!leverAlreadyPulled) {
			leverAlreadyPulled = true;
	    	activeChaseModeNikolai.PullLever();
	    	Delay(0.583f, delegate { SoundConfig.play(audioSources.GetIdle(), localSoundConfig.pullLever, SoundPriority.Default); } );
		    foreach (PBTriggerDelay effect in activationEffects) effect.PushButton();
		}
	}

	/// <summary>
	/// Reschedules itself every waitTimeBetweenShots. Once shootModeActive is false, the chain
	/// stops at the next tick.
	/// </summary>
	public void MainLoop() {
		if (shootModeActive) {
			// A turn flips the boss's x scale and clears the counter.
			if(gonnaTurn) {
				notTurnedShotCounter = 0;
				var scaleX = transform.localScale.x * -1;
				var localScale = transform.localScale ;
		    	localScale.x = scaleX;
				transform.localScale = localScale;
			}else notTurnedShotCounter++;
			// Stage one fires red, stage two fires blue, and stage three picks by coin flip.
			bool redShot = false;
			if(stageState == Stage.one) redShot = true;
			else if(stageState == Stage.two) redShot = false;
			else if(stageState == Stage.three) redShot = GetRandomBoolean();

			// The int overload excludes the maximum, so this gives 0, 1 or 2.
			int spriteAnimChooser = UnityEngine.Random.Range(0,3);
			var animName = "";
			if (redShot) {
				if(spriteAnimChooser == 0) animName = "GunAttackRed_A";
				else if(spriteAnimChooser == 1) animName = "GunAttackRed_B";
				else if(spriteAnimChooser == 2) animName = "GunAttackRed_C";
			} else {
				if(spriteAnimChooser == 0) animName = "GunAttackBlue_A";
				else if(spriteAnimChooser == 1) animName = "GunAttackBlue_B";
				else if(spriteAnimChooser == 2) animName = "GunAttackBlue_C";
			}
			spriteAnim.Play(animName);
			var shootAnimLength = spriteAnim.GetAnimation(animName).length;
			Delay(shootAnimLength, delegate{ 
				if(shootModeActive){
					spriteAnim.Play("idleGun");
					// Turns on a coin flip, or always after two shots in a row without a turn.
					gonnaTurn = (GetRandomBoolean() || notTurnedShotCounter >= 2);
					// The delay starts after the shot animation, so shot length + delay + GunTurn
					// length = waitTimeBetweenShots. GunTurn therefore ends as the next MainLoop
					// begins.
					if(gonnaTurn)Delay(waitTimeBetweenShots - shootAnimLength - spriteAnim.GetAnimation("GunTurn").length, delegate {if(shootModeActive) spriteAnim.Play("GunTurn");});
				}
			});
			// Scheduled apart from the animation callback, so the period does not depend on the
			// clip lengths.
			Delay(waitTimeBetweenShots, delegate { MainLoop(); });
		}
	}

	public override void OnSceneExit() {
		Reset();
	}

	/// <summary>
	/// A saved defeat bit removes the start animator and break tile and shows the defeated set.
	/// Otherwise the scene is set up for the fight.
	/// </summary>
	public override void OnSceneInit() {  
		SavedGame.Load(delegate(SavedGameState s) {
			if ((s.defeatedBosses & Boss.Nicolai) != 0) {
				Destroy(olegStartAnimator.gameObject);
				isDefeated = true;
				Destroy(breakTile);
				foreach (GameObject aliveObjects in bossAliveObjects) {
					aliveObjects.SetActive(false);
				}
				foreach (GameObject activeObjects in bossDeadObjects) {
					activeObjects.SetActive(true);
				}
			} else {
				foreach (GameObject aliveObjects in bossAliveObjects) {
					aliveObjects.SetActive(true);
				}
	    		sparkLoop.StartSparks();
				foreach (GameObject deadObjects in bossDeadObjects) {
					deadObjects.SetActive(false);
				}
				gateButtonLeft.Hide();
				gateButtonRight.Hide();
				gateButtonMid.Hide();
				exitDoor.Play("DoorCloseLeft");
			}
		});
	}

	/// <summary>
	/// Does nothing once the boss is defeated. StopAllCoroutines drops every pending Delay before
	/// ResetState restores the fields.
	/// </summary>
	public void Reset() {
		if(!isDefeated) {
			bossFightStarted = false;
			if(activeChaseMode) Destroy(activeChaseMode);
			entryDoor.Play("DoorReset");
			spriteAnim.Play("idle");
			olegStartAnimator.Play("idle_JuryRigging");
    		// Undoes the mirroring done in StartBossFight.
    		if (olegStartAnimator.transform.localScale.x < 0) {
		    	var scaleX = olegStartAnimator.transform.localScale.x * -1;
				var localScale = olegStartAnimator.transform.localScale ;
		    	localScale.x = scaleX;
				olegStartAnimator.transform.localScale = localScale;
    		}
		    sparkLoop.StartSparks();
		    RemoveShotAll();
			StopAllCoroutines();
	    	ResetState();
	   	}
	}

	/// <summary>
	/// Puts the fight into its pre-chase state: the boss sprite, collider and kill field are off,
	/// stage zero, flat tilt. Start and Reset both call it.
	/// </summary>
	public void ResetState() {
		olegStartAnimator.renderer.enabled = true;
		olegStartAnimator.PlayDefault();
		stageState = Stage.zero;
	    tiltState  = Tilt.flat;
		breakTile.SetActive(true);
	    shootModeActive  = false;
    	chaseEnder.SetActive(true);
		collider.enabled = false;
		killField.enabled = false;
		spriteRenderer.enabled = false;
	    leverAlreadyPulled = false;
	    gonnaTurn = false;
	    animationResetObject.PushButton();
	    ResetSpawners();
	}

	/// <summary>
	/// Each spawner is stopped and kept from respawning. The cleanup zone stays on for 0.1 s. With
	/// no spawners, the zone is never turned on but is still turned off later.
	/// </summary>
	public void ResetSpawners() {
		foreach (Spawner spawner in spawners) {
			spawner.dontRespawn = true;
			spawner.SpawnerStop();
			voltWalkerCleanupZone.enabled = true;
	   	}
		Delay(0.1F, delegate{ voltWalkerCleanupZone.enabled = false; });
	}

	public void OnCollisionEnter(Collision other) {
		// Only a TrollBullet landing while shooting counts. Clearing shootModeActive right away
		// makes later hits during the animations count for nothing.
		if (shootModeActive && other.gameObject.GetComponent<TrollBullet>()) {
			ResetSpawners();
			warningLight.TurnOff();
			// A hit in stage three plays damaged, Electrocuted and Hit in a row. Then the boss is
			// hidden and Defeat runs, and the stage-two object is turned off one second later.
			if (stageState == Stage.three) {
				foreach (PBTriggerDelay effect in deathEffects) effect.PushButton();
				SoundConfig.play(audioSources.GetIdle(), localSoundConfig.die, SoundPriority.Default);
				RemoveShotAll();
        		shootModeActive = false;
				bossEndAmbience.Trig();
				spriteAnim.Play("damaged");
				Delay(spriteAnim.GetAnimation("damaged").length, delegate {
					spriteAnim.Play("Electrocuted");
					Delay(spriteAnim.GetAnimation("Electrocuted").length, delegate {
						spriteAnim.Play("Hit");
						Delay(spriteAnim.GetAnimation("Hit").length, delegate {
							entryDoor.Play("DoorOpenRight");
							chaseEnder.SetActive(false);
							collider.enabled = false;
							killField.enabled = false;
							spriteRenderer.enabled = false;
							breakTile.SetActive(false);
							Defeat();
							Delay(1, delegate{stage_two.StageDeactivator();});
						});
					});
				});
			} else {
				// A hit in an earlier stage plays damaged, GunDrop and Electrocuted. Then the
				// gates open and a new chase spawns at chaseModeSpawnPoint. chaseEnder comes back
				// after 5 s.
				foreach (PBTriggerDelay effect in hurtEffects) effect.PushButton();
				SoundConfig.play(audioSources.GetIdle(), localSoundConfig.hitByBall, SoundPriority.Default);
				SoundConfig.play(audioSources.GetIdle(), localSoundConfig.hurt, SoundPriority.PlayerPriority);
				RemoveShotAll();
				stage_two.StageQuickDeactivator();
				shootModeActive = false;
				chaseEnder.SetActive(false);
				spriteAnim.Play ("damaged");
				// Marks the gate buttons used and hides them. ChaseStop shows them again.
				gateButtonLeft.SetUsed(true);
				gateButtonRight.SetUsed(true);
				gateButtonMid.SetUsed(true);
				gateButtonLeft.Hide();
				gateButtonRight.Hide();
				gateButtonMid.Hide();
				Delay(spriteAnim.GetAnimation ("damaged").length, delegate {
					spriteAnim.Play("GunDrop");
					Delay(spriteAnim.GetAnimation("GunDrop").length, delegate {
						spriteAnim.Play("Electrocuted");
						SoundConfig.play(audioSources.GetIdle(), localSoundConfig.hitByBallElectrical, SoundPriority.Default);
						Delay(spriteAnim.GetAnimation("Electrocuted").length, delegate {
							collider.enabled = false;
							foreach (OlegProtectiveGate bossDoor in protGates) bossDoor.SetOpen();
							SoundConfig.play(audioSources.GetIdle(), localSoundConfig.openShields, SoundPriority.Default);
							SoundConfig.play(audioSources.GetIdle(), localSoundConfig.hurt, SoundPriority.PlayerPriority);
							 
							SpawnChaseMode(chaseModeSpawnPoint);
						    killField.enabled = false;
						    spriteRenderer.enabled = false;
						    Delay(5, delegate{chaseEnder.SetActive(true);});
						});
					});
				});
			}
		}
	}

	public override void OnPushButton() {
		ChaseStop();
	}

	/// <summary>
	/// Reads stageState from before it advances. So: ending the first chase (zero) starts no
	/// spawners; ending the chase after a stage-one hit starts the first two spawners with the blue
	/// light; ending it after a stage-two hit starts all spawners with both lights.
	/// </summary>
	public void ChaseStop() {
		gonnaTurn = false;
		warningLight.TurnOn();
		if (stageState == Stage.one) {
			warningLight.PlayBlue();
			// Needs at least two spawners.
			Delay(2, delegate{for (var i = 0; i < 2; i++) {spawners[i].SpawnerStart(); spawners[i].dontRespawn = false;}});
		}else if (stageState == Stage.two) {
			Delay(2, delegate{foreach (Spawner spawner in spawners){spawner.SpawnerStart(); spawner.dontRespawn = false;}});
			warningLight.PlayBoth();
		}
		gateButtonMid.Release();
		gateButtonLeft.StartUnhide();
		gateButtonRight.StartUnhide();
		foreach (OlegProtectiveGate bossDoor in protGates) bossDoor.SetClosed();
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.closeShields, SoundPriority.Default);
		// Flips the boss when its x-scale sign differs from the chase object's, so it faces the
		// same way.
		if (activeChaseMode.transform.localScale.x < 0 && transform.localScale.x > 0 || activeChaseMode.transform.localScale.x > 0 && transform.localScale.x < 0) {
	    	var scaleX = transform.localScale.x * -1;
			var localScale = transform.localScale ;
	    	localScale.x = scaleX;
			transform.localScale = localScale;
		}
		Destroy(activeChaseMode);
		killField.enabled = true;
		spriteRenderer.enabled = true;
		collider.enabled = true;
		spriteAnim.Play ("stop");
	    // Length of the "stop" animation that just started.
	    var animLength = spriteAnim.GetCurrentAnimation().length;
	    Delay(animLength, delegate {
	    	// From zero, the boss picks up the gun and enters stage one. Otherwise he grabs it,
	    	// stage two is activated, and the stage moves from one to two, or to three from
	    	// anything else.
	    	if (stageState == Stage.zero) {
		    	spriteAnim.Play("GunPickUp");
	    		Delay(spriteAnim.GetAnimation("GunPickUp").length, delegate {
			    	shootModeActive = true;
			    	stageState = Stage.one;
			    	MainLoop();
	    		});
	    	} else {
		    	spriteAnim.Play ("GunGrab");
	    		Delay(spriteAnim.GetAnimation("GunGrab").length, delegate {
			    	stage_two.StageActivator();
			    	if(stageState == Stage.one)stageState = Stage.two;
			    	else stageState = Stage.three;
			    	shootModeActive = true;
			    	MainLoop();    		
	    		});
		    }
	    });
	}

	/// <summary>
	/// StartLevelPulled uses the Nikolai component stored here. The chase object is mirrored toward
	/// a player on its left and parented to this object's root.
	/// </summary>
	public void SpawnChaseMode(Transform spawnPoint) {
		activeChaseMode = Instantiate(chaseModePrefab, spawnPoint.position, spawnPoint.rotation) as GameObject;
		activeChaseMode.SetActive(true);
		activeChaseModeNikolai = activeChaseMode.GetComponentInChildren<Nikolai>();
	    if(Player.player.transform.position.x < spawnPoint.position.x) {
	    	var scaleX = activeChaseMode.transform.localScale.x * -1;
			var localScale = activeChaseMode.transform.localScale ;
	    	localScale.x = scaleX;
			activeChaseMode.transform.localScale = localScale;
	    }
		activeChaseMode.transform.parent = transform.root;
	}

	public void NewShot(bool isRed) {
		// The tilt is drawn again for every shot; see magnitudeOfFiringAngle.
		tiltSpeed = new Vector3(0, magnitudeOfFiringAngle + ((randomAngleVariance / 2) - randomAngleVariance * UnityEngine.Random.value), 0);
		TrollBullet newShot;
		if (isRed) {
			newShot = Instantiate(ballLightning, ballLightningSpawn.position, ballLightningSpawn.rotation) as TrollBullet;
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.redBallFire, SoundPriority.Default);
			muzzleFlashRed.PlayDefault();
		} else {
			newShot = Instantiate(ballLightningBlue, ballLightningSpawn.position, ballLightningSpawn.rotation) as TrollBullet;
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.blueBallFire, SoundPriority.Default);
			muzzleFlashBlue.PlayDefault();
		}
		shots.Add(newShot);
	    // A positive x scale means the boss faces right. The shot moves toward that side and is
	    // pushed 1.5 units forward.
	    if (transform.localScale.x > 0) {
			// Speed is 5 toward the facing side, plus up to 1 more the same way.
			newShot.rigidbody.velocity = Vector3.right * 5f + (Vector3.right * UnityEngine.Random.value);
			var posX = newShot.transform.position.x + 1.5f;
			var localPos = newShot.transform.position;
	    	localPos.x = posX;
			newShot.transform.position = localPos;
	    } else {
			newShot.rigidbody.velocity = Vector3.left * 5f  + (Vector3.left * UnityEngine.Random.value);
			var posX = newShot.transform.position.x - 1.5f;
			var localPos = newShot.transform.position;
	    	localPos.x = posX;
			newShot.transform.position = localPos;
	    }
		// Trace from flat: the shot stays level and the state becomes up. The next shot adds
		// tiltSpeed and the state becomes down. The one after subtracts it and the state goes back
		// to flat.
		if(tiltState == Tilt.up) {
			newShot.rigidbody.velocity = newShot.rigidbody.velocity + tiltSpeed;
			tiltState = Tilt.down;
		}else if(tiltState == Tilt.down){
			newShot.rigidbody.velocity = newShot.rigidbody.velocity - tiltSpeed;
			tiltState = Tilt.flat;
		}else tiltState = Tilt.up;
	}

	public void RemoveShot(TrollBullet newShot) {
		shots.Remove(newShot);
	}

	/// <summary>
	/// Explodes every shot still tracked, then empties the list.
	/// </summary>
	public void RemoveShotAll() {
		foreach(TrollBullet shot in shots) {
			shot.Explode();
		}
		shots.Clear();
	}

	public bool GetRandomBoolean () {
		// Next(0, 2) returns 0 or 1, so each result has even odds.
		int coinFlip = rand.Next(0,2);
		return coinFlip == 0;
	}

	/// <summary>
	/// Shows the defeated objects and saves the boss bit. It drops a falling copy mirrored to the
	/// boss's facing. isDefeated then stops Reset and StartBossFight from acting.
	/// </summary>
	public void Defeat() {
		foreach (GameObject aliveObjects in bossAliveObjects) {
			aliveObjects.SetActive(false);
		}
		foreach (GameObject activeObjects in bossDeadObjects) {
			activeObjects.SetActive(true);
		}
		SavedGame.SaveBossDefeat(Boss.Nicolai);
		var falling = Instantiate(fallingPrefab, spriteAnim.transform.position, spriteAnim.transform.rotation) as GameObject;
	    if (transform.localScale.x < 0) {
	    	var scaleX = falling.transform.localScale.x * -1;
			var newScale = falling.transform.localScale ;
	    	newScale.x = scaleX;
			falling.transform.localScale = newScale;
	    }
		falling.transform.parent = transform.root;
		isDefeated = true;
	}

	/// <summary>
	/// The callback runs from a coroutine on this component, so disabling the component or calling
	/// StopAllCoroutines cancels it.
	/// </summary>
	public void Delay(float delay, Boo.Lang.ICallable f) {
		StartCoroutine(Waiter(delay, f));
	}

	/// <summary>
	/// Lets the anonymous delegates used in this class go through the ICallable path.
	/// </summary>
	private void Delay(float delay, Action f) {
		Delay(delay, new ActionCallable(f));
	}

	public IEnumerator Waiter (float delay, Boo.Lang.ICallable f) {
		// WaitForSeconds counts scaled game time.
		yield return new WaitForSeconds (delay);
		f.Call(new object[0]);
	}

	public void OpenGunLocker() {
		gunLocker.Play ();
	}

	/// <summary>
	/// Adapts an Action to ICallable. Call ignores its arguments and returns null.
	/// </summary>
	private class ActionCallable : Boo.Lang.ICallable {
		private readonly Action action;

		public ActionCallable(Action action) {
			this.action = action;
		}

		public object Call(object[] args) {
			action();
			return null;
		}
	}
}
