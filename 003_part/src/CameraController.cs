/*
 * Moves a single scene camera rig after the player in each LateUpdate, using a spring blend toward
 * the player's tracking point. That point is clamped and offset by the current camera rail, and it
 * is pulled toward a fixed target while a timed transition runs. Rails register through static
 * EnterRail and LeaveRail, and SetRail then applies the rail's spring strength, sun shafts and
 * global light. Static Death, Spawn, FadeIn and FadeOut act on the instance cached in Awake: they
 * tighten or restore the spring and parent overlay screens in front of the camera. A pending rail
 * warp pauses tracking until the next SetRail, and the frame after it snaps straight to the
 * target.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

	[System.Serializable]
	public class CameraController : MonoBehaviour
	{
		[System.NonSerialized]
		public static CameraController controller;
		public Player player;
		[System.NonSerialized]
		public static RenderingPath currentRenderPath = RenderingPath.Forward;
		protected List<CameraRail> rails = new List<CameraRail>();
		protected CameraRail currentRail;
		private Transform localTransform;
		private float springForceForwardStandard = 0.15f;
		private float springForceBackwardStandard = 0.85f;
		private float springForceForwardTight = 0.25f;
		private float springForceBackwardTight = 0.75f;
		/// <summary>
		/// The Current pair holds the values chosen by the latest rail, which _spawn restores after
		/// Death swaps in the tight pair; only springForceBackward is read by LateUpdate.
		/// </summary>
		private float springForceForwardCurrent = 0.15f;
		private float springForceBackwardCurrent = 0.85f;
		private float springForceForward = 0.15f;
		private float springForceBackward = 0.85f;
		/// <summary>
		/// Guards against starting AssumePositionInitialized more than once.
		/// </summary>
		private bool canInitializePositionWithPlayer;
		private bool positionInitialized;
		/// <summary>
		/// Set by FadeIn and consumed by the first LateUpdate that has a player.
		/// </summary>
		private bool waitingForPlayerToBlock;
		private float timeOfMovementBlock;
		private float secondsToBlock;
		public bool initialized;
		[System.NonSerialized]
		public Camera _cam;
		public AnimationCurve fixedPosTransition;
		[System.NonSerialized]
		private float originalZPos;
		[System.NonSerialized]
		public float transitionStartTime = float.PositiveInfinity;
		[System.NonSerialized]
		public float transitionEndTime;
		[System.NonSerialized]
		public Vector3 transitionTargetPosition;
		/// <summary>
		/// Set by WarpAfterNextCameraRailChange; SetRail turns it into railWarp, which lasts for
		/// one frame.
		/// </summary>
		private bool waitingForRailWarp;
		private bool railWarp;
		private Boo.Lang.List<CameraScreen> deathScreens = new Boo.Lang.List<CameraScreen>();
		private Fade fadeScreen;

		public static CameraController SearchAndCacheController ()
		{
			if (!controller) {
				controller = FindObjectOfType(typeof(CameraController)) as CameraController;
			}

			return controller;
		}

		public Camera cam {
			get {
				if (!_cam) {
					_cam = GetComponentInChildren<Camera> ();
				}
				return _cam;
			}
		}

		/// <summary>
		/// Compares against the z recorded in Awake, and is false outside play mode.
		/// </summary>
		public bool displaced {
			get {
				bool moved = Application.isPlaying;
				if (moved) {
					moved = !Mathf.Approximately (originalZPos, localTransform.position.z);
				}
				return moved;
			}
		}

		public void WarpAfterNextCameraRailChange ()
		{
			waitingForRailWarp = true;
		}

		public void Awake ()
		{
			controller = this;
			localTransform = transform;
			originalZPos = localTransform.position.z;

			GlobalLight.Unblock ();
		}

		public void Start ()
		{
			player = Player.player;
			// Snaps only x and y to the player, so the rig keeps its own depth.
			if (player && !positionInitialized) {
				canInitializePositionWithPlayer = true;
				var position = player.CameraTrackingPosition ();
				localTransform.position = localTransform.position.ChangeX (position.x);
				localTransform.position = localTransform.position.ChangeY (position.y);
			}
			initialized = true;

			RefreshRenderPath ();
		}

		/// <summary>
		/// After half a second, later rail entries no longer snap the camera onto their clamped
		/// point.
		/// </summary>
		public IEnumerator AssumePositionInitialized ()
		{
			yield return new WaitForSeconds (0.5f);
			positionInitialized = true;
		}

		public void LateUpdate ()
		{
			if (player) {
				// A zero value would divide by zero in the power below, for example while the game
				// is paused.
				if (Time.smoothDeltaTime == 0) {
					return;
				}

				if (waitingForPlayerToBlock) {
					waitingForPlayerToBlock = false;
					// Only the time still left is applied. Example: a 2 s block requested at t=10
					// that is first seen at t=10.5 blocks for 1.5 s.
					var timeLeftToBlock = secondsToBlock - (Time.time - timeOfMovementBlock);
					if (timeLeftToBlock > 0) {
						player.BlockMovementForSeconds (timeLeftToBlock);
					}
				}

				if (waitingForRailWarp) {
					return;
				}
				
				var point = player.CameraTrackingPosition ();
				// Keeping the current z means the blend moves only x and y.
				point.z = localTransform.position.z;

				// At a steady 60 fps power is 1, so 0.85 of the old position is kept. At a steady
				// 30 fps power is 2, and 0.85² ≈ 0.72 is kept per frame, which matches the
				// per-second convergence. Frames longer than the smoothed average raise the power
				// further.
				var power = 60 * Time.deltaTime * Time.deltaTime / Time.smoothDeltaTime;
				var actualBackward = Mathf.Clamp01 (Mathf.Pow (springForceBackward, power));
				var actualForward = 1 - actualBackward;

				if (currentRail) {
					// ensures player won't be cut out of area during tracking
					point = currentRail.CalculatePoint (point);

					// but, for a tight camera mode, direct-follow
					if (currentRail.tightCameraMode) {
						actualBackward = 0;
						actualForward = 1;
					}
				}

				var warpingAfterRail = false;
				if (railWarp) {
					railWarp = false;
					warpingAfterRail = true;

					actualBackward = 0;
					actualForward = 1;
				}

				// The rail offset is added after clamping.
				point += (Vector3)(currentRail ? currentRail.targetDisplacement : Vector2.zero);

				// InverseLerp clamps to 0..1, so once the end time passes the camera stays on the
				// curve's last value until Release. The transition is skipped on a warp frame.
				if (Time.time >= transitionStartTime && !warpingAfterRail) {
					var transitionCurvePosition = Mathf.InverseLerp (transitionStartTime, transitionEndTime, Time.time);
					point = Vector3.Lerp (point, transitionTargetPosition, fixedPosTransition.Evaluate (transitionCurvePosition));
				}

				localTransform.position = actualBackward * localTransform.position
				+ actualForward * point;
			} else if (!waitingForRailWarp) {
				player = Player.player;
				if (player && !canInitializePositionWithPlayer) {
					canInitializePositionWithPlayer = true;
					StartCoroutine (AssumePositionInitialized ());
				}
			}
		}

		private IEnumerator _spawn (float delay)
		{
			// The animation stops at once; the spring restore and screen stops wait for the delay.
			cam.animation.Stop ();
			yield return new WaitForSeconds (delay);
			springForceForward = springForceForwardCurrent;
			springForceBackward = springForceBackwardCurrent;
			var toRemove =  new Boo.Lang.List<CameraScreen>();
			foreach (var screen in deathScreens) {
				if (screen) {
					screen.Stop ();
				} else {
					// Destroyed screens compare false and are removed after the loop, since the
					// list cannot change during foreach.
					toRemove.Add (screen);
				}
			}
			foreach (var s in toRemove) {
				deathScreens.Remove (s);
			}
		}

		public static void EnterRail (CameraRail rail)
		{
			if (controller) {
				controller.player = FindObjectOfType (typeof(Player)) as Player;

				controller.rails.Add (rail);
				// Only the first rail entered becomes current; overlapping rails entered later
				// wait until LeaveRail leaves exactly one.
				if (controller.rails.Count == 1) {
					controller.SetRail (rail);
					if (!controller.positionInitialized) {
						controller.positionInitialized = true;
						// Without prior initialization, the camera jumps to the rail-clamped
						// player point instead of springing there.
						controller.localTransform.position = rail.CalculatePoint(controller.player.CameraTrackingPosition());
					}
				}
			}
		}

		public static void LeaveRail (CameraRail rail)
		{
			if (controller) {
				controller.rails.Remove (rail);
				switch (controller.rails.Count) {
					case 0: controller.SetRail (null); break;
					// With two or more rails still registered, the current rail is left unchanged.
					case 1: controller.SetRail (controller.rails[0]); break;
				}
			}
		}

		public static void Death ()
		{
			if (controller) {
				// Keeps the tight spring until Spawn restores the Current values.
				controller.springForceForward = controller.springForceForwardTight;
				controller.springForceBackward = controller.springForceBackwardTight;
				var screenReference = GameConfig.config.deathScreen;
				var screen = (CameraScreen)Instantiate (screenReference);
				screen.transform.parent = controller.localTransform;
				// Places the screen one unit ahead along the camera rig's local z.
				screen.transform.localPosition = new Vector3(0, 0, 1);
				screen.Play ();
				controller.deathScreens.Add (screen);
			}
		}

		public static void FadeOut ()
		{
			if (controller && controller.fadeScreen) {
				controller.fadeScreen.FadeOutAndDestroy ();
			}
		}

		public static void FadeIn (float seconds, float fadeInnSpeed, bool blockPlayerMovement)
		{
			if (controller) {
				if (blockPlayerMovement) {
					// The start time is stored so LateUpdate can compute the remaining block time.
					controller.timeOfMovementBlock = Time.time;
					controller.secondsToBlock = seconds;
					controller.waitingForPlayerToBlock = true;
				}
				var screenReference = GameConfig.config.fadeScreen;
				controller.fadeScreen = (Fade)Instantiate (screenReference);
				controller.fadeScreen.transform.parent = controller.localTransform;
				controller.fadeScreen.transform.localPosition = new Vector3(0, 0, 1);
				controller.fadeScreen.FadeInn (fadeInnSpeed);
			}
		}

		public static void Spawn (float delay)
		{
			if (controller) {
				controller.StartCoroutine (controller._spawn (delay));
			}
		}

		public void SetRail (CameraRail rail)
		{
			currentRail = rail;
			// A pending warp is consumed here, whether or not the new rail is null.
			if (waitingForRailWarp) {
				railWarp = true;
			}
			waitingForRailWarp = false;
			//! EXPECTS MAIN CAMERA TO HAVE SUNSHAFTS COMPONENT IF THESE REFERENCES SHOULD REMAIN VALID
			var shafts = GetComponentInChildren<SunShafts> ();
			if (shafts) {
				shafts.enabled = currentRail ? currentRail.activatesSunShafts : false;
			}
			if (shafts && shafts.enabled) {
				var machine = currentRail.transform.root.GetComponentInChildren<ShaftCaster> ();
				if (machine) {
					shafts.sunTransform = machine.transform;
				}
			}

			if (rail && rail.willSetCameraTightness) {
				// A tightness t gives forward t and backward 1 − t; for example, 0.3 keeps 0.7 of
				// the old position per 60 fps frame.
				springForceForward = springForceForwardCurrent = rail.cameraTightness;
				springForceBackward = springForceBackwardCurrent = 1f - rail.cameraTightness;
			} else {
				springForceForward = springForceForwardCurrent = springForceForwardStandard;
				springForceBackward = springForceBackwardCurrent = springForceBackwardStandard;
			}

			if (rail) {
				if (rail.useGlobalLight) {
					if (rail.fastLightFade) {
						GlobalLight.SetValue (rail.targetColor, rail.targetIntensity, 0.1f, rail.blacksOutAmbientLight);
					} else {
						GlobalLight.SetValue (rail.targetColor, rail.targetIntensity, rail.blacksOutAmbientLight);
					}
				} else {
					// A null rail leaves the global light untouched; a rail without global light
					// sets it to 0.
					GlobalLight.SetValue (0f);
				}
			}
		}

		public void RefreshRenderPath ()
		{
			cam.renderingPath = currentRenderPath;
		}

		public void FixToPosition (Vector3 p, float duration)
		{
			// LateUpdate starts blending toward p at once and reaches the curve's end value after
			// duration seconds.
			transitionStartTime = Time.time;
			transitionEndTime = transitionStartTime + duration;
			transitionTargetPosition = p;
		}

		public void Release ()
		{
			transitionStartTime = float.PositiveInfinity;
		}
	}
