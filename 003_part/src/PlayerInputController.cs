/*
 * Turns raw key states read through TeslagradInput into held-state flags and edge-triggered calls
 * on an IPlayerInputResponder, and derives delayed camera-look and idle "watching" states from how
 * long inputs are held. InputUpdate does all the sampling: Update calls it while auto-assessment
 * is on and fallback mode has not been chosen, and FixedUpdate calls it in every other case.
 * AssessNeedForFallbackMode moves sampling into FixedUpdate when frames often take more than twice
 * the physics step. FixedUpdate then turns the latched jump press into a one-step pulse and a
 * short countdown. The Block methods force a scripted input state until Unblock, and SetListener
 * must supply a responder before unblocked input produces button events.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerInputController  : MonoBehaviour {
	[System.NonSerialized]
	public static PlayerInputController controller;
	
	[HideInInspector]
	public bool moveRight;
	[HideInInspector]
	public bool moveLeft;
	[HideInInspector]
	public bool moveUp;
	[HideInInspector]
	public bool moveDown;
	[HideInInspector]
	public bool cameraUp;
	[HideInInspector]
	public bool cameraDown;
	[HideInInspector]
	public bool watching;
	/// <summary>
	/// Time after which held up or down also drives the camera; infinity means no camera look is
	/// pending.
	/// </summary>
	[HideInInspector]
	public float cameraModStart = float.PositiveInfinity;
	/// <summary>
	/// Time after which idleness counts as watching; infinity means no watch is pending.
	/// </summary>
	[HideInInspector]
	public float watchStart = float.PositiveInfinity;
	[HideInInspector]
	public bool jump;
	[HideInInspector]
	public bool jumpFixedOnce;
	[HideInInspector]
	public bool jumpButtonOnce;
	/// <summary>
	/// Re-armed only while jump is released, so holding jump latches jumpButtonOnce once per press.
	/// </summary>
	private bool canJumpButtonOnce = true;
	/// <summary>
	/// Set to 10 on the fixed step where jumpFixedOnce is true, then falls by one per unblocked
	/// fixed step: 10, 9, ... 0.
	/// </summary>
	[HideInInspector]
	public int shortJump;
	[System.NonSerialized]
	public bool carryingCrown;
	[HideInInspector]
	public bool positive;
	[HideInInspector]
	public bool neutral;
	[HideInInspector]
	public bool negative;
	[HideInInspector]
	public bool suitToggledOn;
	[HideInInspector]
	public bool suitPositive;
	[HideInInspector]
	public bool suitNegative;
	public bool autoAssessInputMode;
	/// <summary>
	/// Defaults to 120 seconds; it only matters in the DemoForExpo content mode at the end of
	/// InputUpdate.
	/// </summary>
	public float idleBeforeReturnToMenu = 2f * 60.0f;
	private float shutDownTime;

	private TeslagradInput config;

	private bool blocked;
	
	private bool fallbackInputMode = false;
	
	private bool canBlink;
	
	/// <summary>
	/// Each of these is true while its button is not held, which lets InputUpdate send exactly one
	/// down event and one up event per press.
	/// </summary>
	private bool wasNotPositive = true;
	private bool wasNotNegative = true;
	private bool wasNotSuitPositive = true;
	private bool wasNotSuitNegative = true;

	private bool canSuit;

	private bool cameraCanMod;
	
	private bool canWatch;
	
	/// <summary>
	/// True while both left and right were held on the previous call, so the tie is resolved only
	/// once per overlap.
	/// </summary>
	private bool holdingBothLeftAndRight;

	private IPlayerInputResponder listener;

	// ========================
	// UNITY CALLBACKS
	// ========================

	public void Awake() {
		config = TeslagradInput.config;
		controller = this;
		shutDownTime = Time.time + idleBeforeReturnToMenu;
	}

	public void SetListener(IPlayerInputResponder l) {
		listener = l;
	}

	public void Update() {
		// Exactly one of Update and FixedUpdate samples input, chosen by these two flags, so
		// InputUpdate never runs in both.
		if (!fallbackInputMode && autoAssessInputMode) {
			InputUpdate();
		}
	}

	public void FixedUpdate() {
		if (fallbackInputMode || !autoAssessInputMode) {
			InputUpdate();
		}
		
		// The press latched by InputUpdate becomes a flag that holds for exactly this fixed step
		// and is then cleared, so physics sees each press once even when several frames pass
		// between steps.
		if (!blocked) {
			jumpFixedOnce = jumpButtonOnce;
			jumpButtonOnce = false;
			shortJump = jumpFixedOnce ? 10 : (shortJump == 0 ? 0 : shortJump - 1);
		}
	}
	
	public void AllowCameraMod() {
		cameraCanMod = true;
	}

	public void AllowWatch() {
		canWatch = true;
	}
	
	/// <summary>
	/// Blocking stops key sampling in InputUpdate and jump pulses in FixedUpdate, forces one walk
	/// direction and clears the other movement, jump and charge flags; camera and watching flags
	/// are left as they are.
	/// </summary>
	public void BlockMoveRight() {
		blocked = true;
		moveRight = true;
		shortJump = 0;
		moveLeft = moveUp = moveDown = jump = jumpFixedOnce = jumpButtonOnce = positive = neutral = negative = suitPositive = suitNegative = false;
	}
	
	public void BlockMoveLeft() {
		blocked = true;
		moveLeft = true;
		shortJump = 0;
		moveRight = moveUp = moveDown = jump = jumpFixedOnce = jumpButtonOnce = positive = neutral = negative = suitPositive = suitNegative = false;
	}
	
	public void BlockNone() {
		blocked = true;
		shortJump = 0;
		moveRight = moveLeft = moveUp = moveDown = jump = jumpFixedOnce = jumpButtonOnce = positive = neutral = negative = suitPositive = suitNegative = false;	
	}
	
	public void Unblock() {
		blocked = false;
	}
	
	public void ResetCameraLook() {
		cameraCanMod = false;
		cameraModStart = float.PositiveInfinity;
	}

	public void ResetWatch() {
		canWatch = false;
		watchStart = float.PositiveInfinity;
	}

	public void CancelSuitTogggle() {
		listener.OnSuitCancel();
	}

	public void Start() {
		if (autoAssessInputMode) {
			StartCoroutine(AssessNeedForFallbackMode());
		}
	}

	/// <summary>
	/// After a 4 second warm-up, each cycle samples 20 frames 0.1 seconds apart and counts those
	/// whose deltaTime exceeds twice fixedDeltaTime. More than 10 such frames switches to fallback
	/// mode, and then it waits 40 seconds. Nothing here clears fallbackInputMode once it is set.
	/// </summary>
	public IEnumerator AssessNeedForFallbackMode() {
		yield return new WaitForSeconds(4f);
		while (true) {
			int fails = 0;
			for (int i = 0; i < 20; i++) {
				yield return new WaitForSeconds(0.1f);
				if ((Time.fixedDeltaTime * 2)< Time.deltaTime) {
					fails++;
				}
			}
			if (fails > 10) {
				if (Debug.isDebugBuild) {
					OnScreenDebug.Log("Using fallback input mode", 10f);
				}
				fallbackInputMode = true;
			}
			yield return new WaitForSeconds(40f);
		}
	}

	public void InputUpdate() {
		bool blinkDown = false;
		bool blinked = false;
		bool suitDown = false;
		// Press states from before this call are kept so the idle test below can tell a fresh
		// press from a button that is still held.
		bool wasNotPositiveBefore = wasNotPositive, wasNotNegativeBefore = wasNotNegative, couldSuit = canSuit;
		if (!blocked) {
			bool tempMoveRight = TeslagradInput.GetKey(InputType.MoveRight);
			bool tempMoveLeft = TeslagradInput.GetKey(InputType.MoveLeft);
			bool tempMoveRLDown = tempMoveLeft && tempMoveRight;
			// With both sides held, the newer press wins, and only on the first call of the
			// overlap. Holding right then adding left: moveLeft is false, so left takes over.
			// Holding left then adding right: the first test fails and right takes over.
			if (tempMoveRLDown) {
				if (!holdingBothLeftAndRight) {
					if (tempMoveLeft && !moveLeft){
						moveLeft = true;
						moveRight = false;
					} else if (tempMoveRight && !moveRight) {
						moveLeft = false;
						moveRight = true;
					}
				}
			} else {
				moveLeft = tempMoveLeft;
				moveRight = tempMoveRight;
			}
			holdingBothLeftAndRight = tempMoveRLDown;
			
			// While carrying the crown, up, down, jump, charge, blink and suit keep their last
			// values; only left and right are still read.
			if (!carryingCrown) moveUp = TeslagradInput.GetKey(InputType.MoveUp);
			if (!carryingCrown) moveDown = TeslagradInput.GetKey(InputType.MoveDown);
			
			// One-shot arming: AllowCameraMod is used by the first call with exactly one of up or
			// down held, and the look starts 0.4 seconds later. Holding both, or neither, cancels
			// it until AllowCameraMod is called again.
			if ((moveUp && !moveDown) || (!moveUp && moveDown)) {
				if (cameraCanMod) {
					cameraCanMod = false;
					cameraModStart = Mathf.Min(Time.time + 0.4f, cameraModStart);
				}
			} else {
				cameraCanMod = false;
				cameraModStart = float.PositiveInfinity;
			}
			
			if (cameraModStart < Time.time) {
				cameraUp = moveUp;
				cameraDown = moveDown;
			}
			else {
				cameraUp = cameraDown = false;
			}
				
			if (!carryingCrown) jump = TeslagradInput.GetKey(InputType.Jump);
			
			// A jump press latches jumpButtonOnce. It cannot latch again until jump is released,
			// and FixedUpdate clears the latch.
			if(!jump) canJumpButtonOnce = true;
			if (canJumpButtonOnce) {
				if (!jumpButtonOnce) jumpButtonOnce = jump;
				if (jumpButtonOnce) canJumpButtonOnce = false;
			}
			
			if (!carryingCrown) positive = TeslagradInput.GetKey(InputType.Positive);
			if (!carryingCrown) negative = TeslagradInput.GetKey(InputType.Negative);

			if (!carryingCrown) blinkDown = TeslagradInput.GetKey(InputType.Blink);
			// Blink fires OnBlinkButton once per press and re-arms only after release.
			if (!blinkDown) canBlink = true;
			if (canBlink) {
				if (blinkDown) {
					canBlink = false;
					blinked = true;
					listener.OnBlinkButton();
				}
			}
			
			// This simplifies to "now released but was held", which sends the up event. The else
			// branch sends the down event on the first call with the button held.
			if ((!positive || wasNotPositive) && !wasNotPositive) {
				listener.OnChargeButtonUp(Charge.Positive);
			} else if (wasNotPositive && positive) {
				wasNotPositive = false;
				listener.OnChargeButtonDown(Charge.Positive);
			}
			if (!positive) wasNotPositive = true;
			
			if ((!negative || wasNotNegative) && !wasNotNegative) {
				listener.OnChargeButtonUp(Charge.Negative);
			} else if (wasNotNegative && negative) {
				wasNotNegative = false;
				listener.OnChargeButtonDown(Charge.Negative);
			}
			if (!negative) wasNotNegative = true;
			
			if (!carryingCrown) suitPositive = TeslagradInput.GetKey(InputType.SuitPositive);
			if (!carryingCrown) suitNegative = TeslagradInput.GetKey(InputType.SuitNegative);
			
			if ((!suitPositive || wasNotSuitPositive) && !wasNotSuitPositive) {
				listener.OnSuitChargeButtonUp(Charge.Positive);
			} else if (wasNotSuitPositive && suitPositive) {
				wasNotSuitPositive = false;
				listener.OnSuitChargeButtonDown(Charge.Positive);
			}
			if (!suitPositive) wasNotSuitPositive = true;
			
			if ((!suitNegative || wasNotSuitNegative) && !wasNotSuitNegative) {
				listener.OnSuitChargeButtonUp(Charge.Negative);
			} else if (wasNotSuitNegative && suitNegative) {
				wasNotSuitNegative = false;
				listener.OnSuitChargeButtonDown(Charge.Negative);
			}
			if (!suitNegative) wasNotSuitNegative = true;
			
			if (!carryingCrown) suitDown = TeslagradInput.GetKey(InputType.Suit);
			if (!suitDown) canSuit = true;
			if (canSuit) {
				if (suitDown) {
					canSuit = false;
					listener.OnSuitButton();
				}
			}
		}
		
		// A charge button that is still held does not break idleness; only its first call does.
		// Movement, jump and vertical input break it on every call.
		bool idle = !(moveLeft || moveRight || moveUp || moveDown || jump || (wasNotPositiveBefore && positive) || (wasNotNegativeBefore && negative) || (couldSuit && suitDown) || blinked);
		// Watching starts 0.4 seconds into an idle stretch once AllowWatch was called. Unlike
		// camera look, canWatch is not used up here and stays set until ResetWatch.
		if (idle && canWatch) {
			watchStart = Mathf.Min(Time.time + 0.4f, watchStart);
		} else {
			watchStart = float.PositiveInfinity;
		}
		
		if (watchStart < Time.time) {
			watching = idle;
		} else {
			watching = false;
		}

		// In the expo demo, scene 0 is loaded once idleness outlasts idleBeforeReturnToMenu, and
		// any input pushes the deadline forward again.
		if (BuildConfig.contentMode == ContentMode.DemoForExpo) {
			if (idle) {
				if (Time.time > shutDownTime) {
					Application.LoadLevel(0);
				}
			} else {
				shutDownTime = Time.time + idleBeforeReturnToMenu;
			}
		}
	}
}
