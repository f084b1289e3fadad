/*
 * Drives a boss fight against a head that sits over a moving conveyor floor, sweeps a beam
 * projection across it and advances a phase each time three objects carrying a BasicAttractor
 * reach its mouth. FernusBegin runs the PlayerEnter intro, which starts the MainLoop coroutine by
 * name. MainLoop repeatedly makes and removes beam projections through Create and
 * CleanUpFieldProjections. OnKill stops MainLoop when something is eaten, then either chews and
 * restarts it or, on the third item, plays the sequence that moves currentState from first to
 * second, third and dead. Floor speed is shared state: AccelerateTo sets a target and FixedUpdate
 * eases toward it every physics step. Reset restores the starting look and reads the saved game to
 * show either the defeated or the sleeping head.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Overrides LethalListener's OnKill coroutine. The rest of the fight is driven from FernusBegin
/// and from Unity's Awake, Start and FixedUpdate callbacks.
/// </summary>
[System.Serializable]
public class Fernus : LethalListener
{
	public FieldProjection fieldProjection; // Template for the raw field projections we create
	/// <summary>
	/// Create activates this object, and every CleanUp call deactivates it, whichever list is being
	/// cleared.
	/// </summary>
	public GameObject fernusCone;
	public Transform fieldSource;
	/// <summary>
	/// FixedUpdate moves this rigidbody every physics step. Awake reads its starting local x and
	/// its x scale to set the wrap window.
	/// </summary>
	public Rigidbody floor;
	public FloorAcceleration floorAcceleration;
	public bool loadDemoMovieAtEnd = true;
	public FernusEntrance fernusEntrance;
	public Fade skygge;
	public GameObject leftEye;
	public GameObject rightEye;
	public exSpriteAnimation[] mouthExplosions;
	public Fade light1_1;
	public Fade light1_2;
	public Fade light2_1;
	public Fade light2_2;
	public Fade light3_1;
	public Fade light3_2;
	public Fade light4_1;
	public Fade light4_2;
	public GameObject headLightLeft;
	public GameObject headLightRight;
	public exSpriteAnimation[] jawAnimations;
	public exSpriteAnimation[] darkJawAnimations;
	public GameObject mouthClosed;
	public GameObject mouthOpen;
	public GameObject mouthDead;
	public GameObject mouthFlames;
	public GameObject backFlames;
	public GameObject face;
	public AmbienceTrigger fernusStart;
	public AmbienceTrigger fernusSnore;
	public AmbienceTrigger fernusAccelerate1;
	public AmbienceTrigger fernusAccelerate2;
	public AmbienceTrigger fernusEnd;
	public GameObject leftKillField;
	public GameObject leftKillField2;
	public GameObject leftKillField3;
	public GameObject furnaceDoorTop;
	public GameObject furnaceDoorBottom;
	public GameObject rightUpperDoor;
	public Transform lava;
	public GameObject lavalight;
	public Spawner spawner;
	public GameObject flameParticles;
	public GameObject flameParticlesGround;
	public GameObject flameKillzone;
	public Collider mouth;
	/// <summary>
	/// Counts items eaten since the last phase change. OnKill starts a phase sequence once it
	/// reaches 3 and then sets it back to 0. It is also exposed as deathCounter.
	/// </summary>
	public int coalEaten = 0;
	public GameObject ovenFlame;
	public AudioSource ovenSound;
	public AudioSource mouthSoundSource;
	public AudioSource bodySoundSource;
	public List<exSpriteAnimation> conveyorBelts = new List<exSpriteAnimation>();
	/// <summary>
	/// Multiplies the floor's x speed to give each belt's animation speed. For example, speed
	/// 0.0333 with a multiplier of 30 gives about 1.0.
	/// </summary>
	public float beltRelativeSpriteAnimationSpeed;
	/// <summary>
	/// Set true when OnKill accepts an item and cleared when MainLoop starts again. While it is
	/// true, further items are ignored, not queued.
	/// </summary>
	private bool eating = false;
	public FernusSounds localSoundConfig;
	public AudioSourcePool audioSources;
	/// <summary>
	/// DamageLevel indexes this array and the two below with levels 0 to 3, so each needs at least
	/// four entries.
	/// </summary>
	public Texture[] mouthOpenDamageTextures;
	public Texture[] mouthClosedDamageTextures;
	public Texture[] faceDamageTextures;
	public DimmableLight ovenLight;
	public Fade fakeOvenLight1;
	public GameObject fakeOvenLight2;
	/// <summary>
	/// These colliders and headKillZones are disabled on death or when the save records a defeat,
	/// and enabled otherwise.
	/// </summary>
	public BoxCollider[] headColliders;
	public BoxCollider[] headKillZones;
	public GameObject[] smoke;
	public GameObject[] blackSmoke;
	public ParticleSystem[] chewSmoke;

	/// <summary>
	/// Holds the GameObjects made by Create. MainLoop only begins a new beam cycle while this list
	/// is empty.
	/// </summary>
	protected List<GameObject> fieldProjections = new List<GameObject>();
	protected List<GameObject> killZoneProjections = new List<GameObject>();

	/// <summary>
	/// Acceleration description structure: what's the target speed
	/// and how long will it take to reach it.
	/// </summary>
	[System.Serializable]
	public class AccelerationOrder
	{
		private float _target_speed;
		private float _acceleration_seconds;
		/// <summary>
		/// An order that does not set its method falls back to Smooth.
		/// </summary>
		private FloorAcceleration _acceleration_method = FloorAcceleration.Smooth;

		public float target_speed
		{
			get { return _target_speed; }
			set { _target_speed = value; }
		}

		public float acceleration_seconds
		{
			get { return _acceleration_seconds; }
			set { _acceleration_seconds = value; }
		}

		public FloorAcceleration acceleration_method
		{
			get { return _acceleration_method; }
			set { _acceleration_method = value; }
		}
	}

	[System.Serializable]
	public class KillZoneSpec
	{
		/// <summary>
		/// Defaults to identity like FieldSpec's matrix.
		/// </summary>
		private Matrix4x4 _custom_post_transformation = Matrix4x4.identity;
		private System.Func<Vector3, Quaternion, Vector3, Tuple<Vector3, Quaternion>> _base_transformation;

		public Matrix4x4 custom_post_transformation
		{
			get { return _custom_post_transformation; }
			set { _custom_post_transformation = value; }
		}

		public System.Func<Vector3, Quaternion, Vector3, Tuple<Vector3, Quaternion>> base_transformation
		{
			get { return _base_transformation; }
			set { _base_transformation = value; }
		}
	}

	/// <summary>
	/// Represent a field projection that should be spawned by Fernus.
	/// See Fernus.Projected and Fernus.Create
	/// </summary>
	[System.Serializable]
	public class FieldSpec
	{
		/// <summary>
		/// If this is left at identity, Create does not overwrite the projection's own
		/// post-transformation.
		/// </summary>
		private Matrix4x4 _custom_post_transformation = Matrix4x4.identity;
		/// <summary>
		/// If this is null, Create keeps the template's base transformation.
		/// </summary>
		private System.Func<float, Matrix4x4> _base_transformation;

		public Matrix4x4 custom_post_transformation
		{
			get { return _custom_post_transformation; }
			set { _custom_post_transformation = value; }
		}

		public System.Func<float, Matrix4x4> base_transformation
		{
			get { return _base_transformation; }
			set { _base_transformation = value; }
		}
	}

	/// <summary>
	/// Enumeration type to specify a specific
	/// acceleration method (smooth, spheric, linear, sudden, etc).
	/// </summary>
	[System.Serializable]
	public enum FloorAcceleration
	{
		/// <summary>
		/// Each value selects one branch of FixedUpdate's speed interpolation. Sudden jumps
		/// straight to the target on the next physics step.
		/// </summary>
		Smooth,
		Spheric,
		Linear,
		Sudden
	}

	/// <summary>
	/// Each eaten item lifts the lava 0.3 units, so nine items across all three phases lift it 2.7.
	/// Only Reset puts it back.
	/// </summary>
	public void MoveLava()
	{
		lava.position += Vector3.up * 0.3f;
	}

	/// <summary>
	/// Destroys every object in the list that still exists and then empties the list. Unity's bool
	/// check skips entries already destroyed elsewhere. Hiding fernusCone here means clearing
	/// either list hides the cone.
	/// </summary>
	public void CleanUp(List<GameObject> list)
	{
		fernusCone.gameObject.SetActive(false);
		foreach (GameObject go in list)
		{
			if (go)
				Destroy(go);
		}
		list.Clear();
	}

	public void CleanUpFieldProjections()
	{
		CleanUp(fieldProjections);
	}

	public void CleanUpKillZoneProjections()
	{
		CleanUp(killZoneProjections);
	}

	public void CleanUpAll()
	{
		CleanUpFieldProjections();
		CleanUpKillZoneProjections();
	}

	/// <summary>
	/// Acceleration state: AccelerateTo writes it and FixedUpdate reads it. Speeds are floor-local
	/// units per physics step, and times are Time.time seconds.
	/// </summary>
	protected float originalSpeed;
	protected Vector3 _currentSpeed = Vector3.zero;
	protected float targetSpeed = 0;
	protected float startTime;
	protected float endTime;
	protected float duration;
	/// <summary>
	/// Together with distance, this bounds the floor's local x to the window [centerPiecePos,
	/// centerPiecePos + distance]. Awake sets both once.
	/// </summary>
	protected float centerPiecePos;
	protected float distance;
	protected FloorAcceleration acceleration_method = FloorAcceleration.Smooth;

	/// <summary>
	/// Setting this also retimes every conveyor belt animation. That happens each physics step
	/// while an acceleration runs, and stops once the target is reached.
	/// </summary>
	public Vector3 currentSpeed
	{
		get
		{
			return _currentSpeed;
		}
		set
		{
			_currentSpeed = value;
			foreach (exSpriteAnimation belt in conveyorBelts)
			{
				belt.GetCurrentAnimation().speed = value.x * beltRelativeSpriteAnimationSpeed;
			}
		}
	}

	/// <summary>
	/// Wraps the floor back by whole multiples of distance, moves the speed one step closer to the
	/// target, then moves the rigidbody by the current speed.
	/// </summary>
	public void FixedUpdate()
	{
		float moveToNext = 0;
		// Example with center 0 and distance 2: x 5.3 gives Floor(2.65)·2 = 4, so x becomes 1.3.
		// With x -0.5, Floor(-0.25)·2 = -2, so x becomes 1.5. An x already inside the window is
		// left alone.
		if (floor.transform.localPosition.x > centerPiecePos + distance)
			moveToNext = Mathf.Floor((floor.transform.localPosition.x - centerPiecePos) / distance) * distance;
		else if (floor.transform.localPosition.x < centerPiecePos)
			moveToNext = Mathf.Floor((floor.transform.localPosition.x - centerPiecePos) / distance) * distance;

		float newValue = floor.transform.localPosition.x - moveToNext;
		Vector3 newPos = floor.transform.localPosition;
		newPos.x = newValue;
		floor.transform.localPosition = newPos;

		// Interpolation stops once the x speed equals the target exactly. Linear, Smooth and
		// Sudden each give exactly targetSpeed when coeff is 1.
		if (currentSpeed.x != targetSpeed)
		{
			// Gives the elapsed fraction of the acceleration, clamped to 0..1. For example, start
			// 10, end 11 and time 10.25 give 0.25.
			float coeff = Mathf.Clamp01((Time.time - startTime) / (endTime - startTime));
			if (acceleration_method == FloorAcceleration.Smooth)
			{
				// smooth is implemented as a C1 interpolation
				// we compute the interpolation coefficients, then the resulting velocity.
				float velocity_coeff = Mathf.Clamp01((Mathf.SmoothStep(startTime, endTime, coeff) - startTime) / duration);
				// SmoothStep eases coeff across the startTime..endTime range; subtracting
				// startTime and dividing by duration maps it back to 0..1. Over one second with
				// coeff 0.25, SmoothStep returns startTime + 0.15625, so the speed has moved 15.6%
				// of the way to the target.
				currentSpeed = new Vector3(originalSpeed * (1-velocity_coeff) + targetSpeed * velocity_coeff,0);
			}
			if (acceleration_method == FloorAcceleration.Spheric)
				// spheric is lerp on the velocity vectors, with their length unchanged
				currentSpeed = Vector3.Slerp(new Vector3(originalSpeed,0), new Vector3(targetSpeed,0), coeff);
			if (acceleration_method == FloorAcceleration.Linear)
				// linear is about linear interpolation
				currentSpeed = new Vector3(originalSpeed,0)*(1-coeff)+new Vector3(targetSpeed,0)*coeff;
			if (acceleration_method == FloorAcceleration.Sudden)
				currentSpeed = new Vector3(targetSpeed, 0);
		}
		// MovePosition expects a world position, so the local step is converted through the
		// floor's parent. At speed 0.0333 the floor advances 0.0333 local units each physics step.
		floor.MovePosition(floor.transform.parent.TransformPoint(floor.transform.localPosition + currentSpeed));
	}

	/// <summary>
	/// Set a new acceleration order, to start now (Time.time)
	/// and end in a certain amount of seconds (from order.acceleration_seconds).
	/// This will compute the new parameters used to speed up
	/// the floor in the floor
	/// see order.acceleration_method
	/// </summary>
	/// <param name="order">the acceleration order to set</param>
	public void AccelerateTo(AccelerationOrder order)
	{
		// Because the start speed is the one currently applied, an order issued mid-acceleration
		// continues from wherever the last one had reached, with no jump.
		originalSpeed = currentSpeed.x;
		targetSpeed = order.target_speed;
		startTime = Time.time;
		duration = order.acceleration_seconds;
		endTime = startTime + duration;
		acceleration_method = order.acceleration_method;
	}

	/// <summary>
	/// Create a new field projection, from current's Boss transform.
	/// Introduce an additional custom_post_transformation matrix
	/// to manipulate the field projection after it has been
	/// derived from its base transformation (computed from Boss current position).
	/// You can create as many projections as you want, actually it happens
	/// (not checked) that this is covered by field of view.
	/// </summary>
	public FieldProjection Create(FieldSpec spec)
	{
		// Each projection starts at the boss's own position and rotation. The cone stays shown
		// until the next CleanUp.
		fernusCone.gameObject.SetActive(true);
		var fp = Instantiate(fieldProjection, transform.position, transform.rotation) as FieldProjection;
		if (spec.base_transformation != null)
			fp.baseTransformation = spec.base_transformation;
		// An identity matrix counts as not given, so the template's value stays.
		if (!spec.custom_post_transformation.isIdentity)
			fp.customPostTransformation = spec.custom_post_transformation;
		// Applies both transformations right away, so the projection is placed correctly from the
		// frame it is created.
		fp.Update();
		// Recording the projection here is what lets CleanUpFieldProjections, and MainLoop's
		// empty-list test, account for it.
		fieldProjections.Add(fp.gameObject);
		return fp;
	}

	private Camera _fernusCamera;
	public Camera fernusCamera
	{
		get
		{
			// Unity's bool check also fetches Camera.main again if the cached camera has been
			// destroyed.
			if (!_fernusCamera)
				_fernusCamera = Camera.main;
			return _fernusCamera;
		}
	}

	[System.Serializable]
	public enum FernusState
	{
		/// <summary>
		/// The phases in the order OnKill advances them. Reset also sets dead when the saved game
		/// records the defeat.
		/// </summary>
		first, second, third, dead
	}

	protected FernusState currentState = FernusState.first;

	/// <summary>
	/// Sets up the values that Reset and FixedUpdate rely on. distance is a tenth of the floor's x
	/// scale, so a scale of 20 gives a wrap step of 2.
	/// </summary>
	public void Awake()
	{
		foreach (exSpriteAnimation explosion in mouthExplosions)
		{
			explosion.gameObject.renderer.enabled = false;
		}
		centerPiecePos = floor.transform.localPosition.x;
		distance = floor.transform.localScale.x * 0.1f;
		localSoundConfig = SoundConfig.config.bosses.fernus;
		audioSources = this.GetComponent<AudioSourcePool>();
	}

	/// <summary>
	/// Forces the next phase. It stops everything running and sets coalEaten to 3, then passes
	/// OnKill a temporary object with a BasicAttractor. OnKill counts that as the next item, making
	/// coalEaten 4, which passes the &gt;= 3 test and plays the sequence for the current state.
	/// OnKill runs up to its first yield inside StartCoroutine, so it reads the components before
	/// the Destroy calls below.
	/// </summary>
	public void IncreaseState()
	{
		animation.Stop();
		StopAllCoroutines();
		CleanUpFieldProjections();
		// A chew or phase sequence stopped here would have cleared eating through MainLoop.
		eating = false;
		coalEaten = 3;
		GameObject fakeobject = new GameObject();
		var fakeclone = Instantiate(fakeobject, Vector3.one, Quaternion.identity);
		fakeobject.AddComponent(typeof(ChargeSoundEmitter));
		fakeobject.AddComponent(typeof(AudioSourcePool));
		fakeobject.AddComponent(typeof(BoxCollider));
		fakeobject.AddComponent(typeof(Attractor));
		fakeobject.AddComponent(typeof(BasicAttractor));
		StartCoroutine(OnKill(fakeobject));
		Destroy(fakeobject);
		Destroy(fakeclone);
	}

	/// <summary>
	/// Handles a killed object in one of two ways. An attractor is eaten, either chewed or ending a
	/// phase; a Player restarts the fight from the beginning. Any other object is ignored.
	/// </summary>
	public override IEnumerator OnKill(GameObject killedObject)
	{
		BasicAttractor attractor = killedObject.GetComponent<BasicAttractor>();
		Player player = killedObject.GetComponent<Player>();
		if (attractor && !eating)
		{
			MoveLava();
			if (lavalight)
				lavalight.animation.Play("Lavalight animation");
			coalEaten++;
			SoundConfig.fade_out(this.gameObject, mouthSoundSource);
			// Stopping by name works only because MainLoop is always started with its string name.
			StopCoroutine("MainLoop");
			mouth.enabled = false;
			eating = true;
			mouthClosed.SetActive(true);
			mouthOpen.SetActive(false);
			// The third item since the last phase change plays the current phase's sequence; fewer
			// items only chew.
			if (coalEaten >= 3)
			{
				StartCoroutine(ExplodeMouth());
				coalEaten = 0;

				CleanUpFieldProjections();

				// Play anticipation sound
				SoundConfig.play(audioSources.GetIdle(), localSoundConfig.chew, SoundPriority.Default);
				SoundConfig.play(audioSources.GetIdle(), localSoundConfig.hot, SoundPriority.Default);
				animation.CrossFade("Chew5");
				PlayChewSmoke();
				// Light pairs 1 to 3 come on one after another, about a second apart, except in
				// the third phase.
				yield return new WaitForSeconds(0.2f);
				if (currentState != FernusState.third)
				{
					light1_1.FadeInn();
					light1_2.FadeInn();
				}
				yield return new WaitForSeconds(1);
				if (currentState != FernusState.third)
				{
					light2_1.FadeInn();
					light2_2.FadeInn();
				}
				yield return new WaitForSeconds(1);
				if (currentState != FernusState.third)
				{
					light3_1.FadeInn();
					light3_2.FadeInn();
				}
				// The first phase ends with a flame burst, the first damage level, a headbang with
				// four camera quakes, and a change of floor speed.
				if (currentState == FernusState.first)
				{
					// Charge up
					StopChewSmoke();
					mouthClosed.SetActive(false);
					mouthOpen.SetActive(true);
					StartCoroutine(ExpandMouthFlame(7, 0));
					animation.CrossFade("Beam");
					SoundConfig.fade_in(this.gameObject, bodySoundSource, localSoundConfig.movement, SoundPriority.Default);
					light4_1.FadeInn();
					light4_2.FadeInn();
					yield return new WaitForSeconds(1.4f);
					foreach (exSpriteAnimation jaw in jawAnimations)
						jaw.Play("SteamBlast");
					yield return new WaitForSeconds(0.1f);
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.fire, SoundPriority.Default);
					flameParticles.SetActive(true);
					flameParticlesGround.SetActive(true);
					yield return new WaitForSeconds(0.5f);
					DamageLevel(1);
					// The flame kill zone stays active for the 4 seconds of the burst.
					flameKillzone.SetActive(true);
					yield return new WaitForSeconds(4);
					flameKillzone.SetActive(false);
					light1_1.FadeOut();
					light1_2.FadeOut();
					light2_1.FadeOut();
					light2_2.FadeOut();
					light3_1.FadeOut();
					light3_2.FadeOut();
					light4_1.FadeOut();
					light4_2.FadeOut();
					yield return new WaitForSeconds(1);
					animation.CrossFade("Sleep5");
					fernusCamera.animation.Stop();
					flameParticles.SetActive(false);
					flameParticlesGround.SetActive(false);
					if (fernusAccelerate1)
						fernusAccelerate1.Trig();
					// The floor speeds up to 0.0667 per step during the headbang, then settles at
					// 0.0333 for the second phase.
					AccelerateTo(new AccelerationOrder() { target_speed = 0.0667f, acceleration_seconds = 1, acceleration_method = FloorAcceleration.Linear });
					mouthClosed.SetActive(true);
					mouthOpen.SetActive(false);
					SoundConfig.fade_out(this.gameObject, bodySoundSource);
					animation.CrossFade("Headbang6", 3);
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.headbang, SoundPriority.Default);
					yield return new WaitForSeconds(0.92f);
					fernusCamera.animation.Play("Quake");
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.quake, SoundPriority.Default);
					yield return new WaitForSeconds(1.04f);
					fernusCamera.animation.Stop("Quake");
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.quake, SoundPriority.Default);
					fernusCamera.animation.Play("Quake");
					yield return new WaitForSeconds(1.71f);
					fernusCamera.animation.Stop("Quake");
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.quake, SoundPriority.Default);
					fernusCamera.animation.Play("Quake");
					yield return new WaitForSeconds(0.79f);
					fernusCamera.animation.Stop("Quake");
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.quake, SoundPriority.Default);
					fernusCamera.animation.Play("Quake");
					yield return new WaitForSeconds(1f);
					AccelerateTo(new AccelerationOrder() { target_speed = 0.0333f, acceleration_seconds = 1, acceleration_method = FloorAcceleration.Linear });
					// State advances only at the end, so the checks above still see the phase that
					// was just finished.
					currentState = FernusState.second;
					ExtinguishMouthFlames();
					// Restarting MainLoop also clears eating and re-enables the mouth, letting
					// items be eaten again.
					StartCoroutine("MainLoop");
				}
				else if (currentState == FernusState.second)
				{
					// The second phase follows the same steps as the first, with shorter charge
					// timing and damage level 2, and ends at speed 0.0667.
					mouthClosed.SetActive(false);
					mouthOpen.SetActive(true);
					StartCoroutine(ExpandMouthFlame(7, 0));
					SoundConfig.fade_in(this.gameObject, bodySoundSource, localSoundConfig.movement, SoundPriority.Default);
					animation.CrossFade("Beam");
					light4_1.FadeInn();
					light4_2.FadeInn();
					yield return new WaitForSeconds(0.5f);
					foreach (exSpriteAnimation jaw in jawAnimations)
						jaw.Play("SteamBlast");
					yield return new WaitForSeconds(1f);
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.fire, SoundPriority.Default);
					flameParticles.SetActive(true);
					flameParticlesGround.SetActive(true);
					yield return new WaitForSeconds(0.5f);
					DamageLevel(2);
					flameKillzone.SetActive(true);
					yield return new WaitForSeconds(4);
					flameKillzone.SetActive(false);
					light1_1.FadeOut();
					light1_2.FadeOut();
					light2_1.FadeOut();
					light2_2.FadeOut();
					light3_1.FadeOut();
					light3_2.FadeOut();
					light4_1.FadeOut();
					light4_2.FadeOut();
					yield return new WaitForSeconds(1);
					animation.CrossFade("Sleep5");
					fernusCamera.animation.Stop();
					flameParticles.SetActive(false);
					flameParticlesGround.SetActive(false);
					if (fernusAccelerate2)
						fernusAccelerate2.Trig();
					AccelerateTo(new AccelerationOrder() { target_speed = 0.0667f, acceleration_seconds = 1, acceleration_method = FloorAcceleration.Linear });
					mouthClosed.SetActive(true);
					mouthOpen.SetActive(false);
					SoundConfig.fade_out(this.gameObject, bodySoundSource);
					animation.CrossFade("Headbang6", 3);
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.headbang, SoundPriority.Default);
					yield return new WaitForSeconds(0.92f);
					fernusCamera.animation.Play("Quake");
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.quake, SoundPriority.Default);
					yield return new WaitForSeconds(1.04f);
					fernusCamera.animation.Stop("Quake");
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.quake, SoundPriority.Default);
					fernusCamera.animation.Play("Quake");
					yield return new WaitForSeconds(1.71f);
					fernusCamera.animation.Stop("Quake");
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.quake, SoundPriority.Default);
					fernusCamera.animation.Play("Quake");
					yield return new WaitForSeconds(0.79f);
					fernusCamera.animation.Stop("Quake");
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.quake, SoundPriority.Default);
					fernusCamera.animation.Play("Quake");
					yield return new WaitForSeconds(1f);
					// Both orders in this branch target 0.0667, so the third phase runs at the
					// faster speed.
					AccelerateTo(new AccelerationOrder() { target_speed = 0.0667f, acceleration_seconds = 1, acceleration_method = FloorAcceleration.Linear });
					currentState = FernusState.third;
					ExtinguishMouthFlames();
					StartCoroutine("MainLoop");
				}
				else if (currentState == FernusState.third)
				{
					// In the death sequence MainLoop is not restarted, so the beam never returns.
					yield return new WaitForSeconds(0.5f);
					foreach (exSpriteAnimation jaw in jawAnimations)
					{
						jaw.Play("SteamBlast");
					}
					animation.CrossFade("End");
					StartCoroutine(ChangeJawOnDeath());
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.end, SoundPriority.Default);
					yield return new WaitForSeconds(1.5f);
					DamageLevel(3);
					yield return new WaitForSeconds(1.5f);
					fernusCamera.animation.Stop();
					rightUpperDoor.animation.Play("Open_Right_gate");
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.openrightdoor, SoundPriority.Default);
					SoundConfig.fade_out(this.gameObject, ovenSound);
					furnaceDoorBottom.animation.Play("close_bottom_furnace_door");
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.closefurnance, SoundPriority.Default);
					furnaceDoorTop.animation.Play("close_top_furnace_door");
					ovenFlame.SetActive(false);
					fernusStart.TrigStop(false);
					if (fernusEnd)
						fernusEnd.Trig();
					// The floor slows to a stop over 2 seconds.
					AccelerateTo(new AccelerationOrder() { target_speed = 0, acceleration_seconds = 2, acceleration_method = FloorAcceleration.Linear });
					leftKillField.SetActive(false);
					leftKillField2.SetActive(false);
					leftKillField3.SetActive(false);
					leftEye.SetActive(false);
					rightEye.SetActive(false);
					foreach (BoxCollider collider in headColliders)
					{
						collider.enabled = false;
					}
					foreach (BoxCollider collider in headKillZones)
					{
						collider.enabled = false;
					}
					yield return new WaitForSeconds(2);
					// The back flames sink 0.1 units every 0.1 seconds, 2 units in all, and are
					// then destroyed.
					StartCoroutine(ExtinguishBackFlames(20));
					ovenLight.TurnOff();
					fakeOvenLight1.FadeOut();
					fakeOvenLight2.gameObject.SetActive(false);
					skygge.FadeOut();
					yield return new WaitForSeconds(3f);
					// LoadLevel takes effect later, so the defeat is still saved and the state set
					// on the lines after it.
					if (loadDemoMovieAtEnd)
					{
						Application.LoadLevel("EndDemo");
						fernusCamera.enabled = false;
					}
					SavedGame.SaveBossDefeat(Boss.Fernus);
					currentState = FernusState.dead;
				}
			}
			else
			{
				// Chewing blocks new items for 3 seconds. After that MainLoop restarts and clears
				// eating.
				animation.CrossFade("Chew5");
				PlayChewSmoke();
				foreach (exSpriteAnimation darkjaw in darkJawAnimations)
				{
					darkjaw.Play("DarkSteamBlast");
				}
				SoundConfig.play(audioSources.GetIdle(), localSoundConfig.chew, SoundPriority.Default);
				// Removing the projection here keeps the beam hidden while the head chews.
				CleanUpFieldProjections();
				yield return new WaitForSeconds(3);
				StartCoroutine("MainLoop");
			}
		}
		else if (player)
		{
			// Half a second after a Player dies, the fight rolls back: the entrance is re-armed,
			// the count is cleared, the floor is told to stop over 1 second, and Reset restores
			// the visuals and state.
			yield return new WaitForSeconds(0.5f);
			fernusEntrance.entered = false;
			animation.Stop();
			coalEaten = 0;
			mouthClosed.SetActive(false);
			mouthOpen.SetActive(true);
			AccelerateTo(new AccelerationOrder() { target_speed = 0, acceleration_seconds = 1, acceleration_method = FloorAcceleration.Linear });
			Reset();
			// Stops every coroutine on this component, this one included, so no sequence still
			// running can change the state after Reset.
			StopAllCoroutines();
		}
	}

	public void Start()
	{
		Reset();
	}

	/// <summary>
	/// Returns the head to how it looks before the fight and sets the first phase. Start calls it,
	/// and so does a player death.
	/// </summary>
	public void Reset()
	{
		// Setting alpha back to 1 undoes any fading FadeMouthExplosion applied.
		foreach (exSpriteAnimation explosion in mouthExplosions)
		{
			Material mat = explosion.renderer.material;
			Color newCol = mat.GetColor("_TintColor");
			newCol.a = 1;
			explosion.gameObject.renderer.enabled = false;
			mat.SetColor("_TintColor", newCol);
		}

		foreach (ParticleSystem smk in chewSmoke)
		{
			smk.Stop();
		}

		headLightRight.SetActive(false);
		headLightLeft.SetActive(false);

		// Restores the local height that RaiseBackFlames and ExtinguishBackFlames change in world
		// space.
		Vector3 backFlamesPos = backFlames.transform.localPosition;
		backFlamesPos.y = -1.66831f;
		backFlames.transform.localPosition = backFlamesPos;

		DamageLevel(0);
		ExtinguishMouthFlames();
		lava.position = new Vector3(146.14f, -28.9f, 1.2f);
		skygge.FadeOut();
		spawner.SpawnerStop();
		flameParticles.SetActive(false);
		flameParticlesGround.SetActive(false);
		flameKillzone.SetActive(false);
		ovenFlame.SetActive(false);
		leftKillField.SetActive(false);
		leftKillField2.SetActive(false);
		leftKillField3.SetActive(false);
		skygge.enabled = true;
		furnaceDoorBottom.animation.Play("close_bottom_furnace_door");
		furnaceDoorTop.animation.Play("close_top_furnace_door");

		CleanUpFieldProjections();

		currentState = FernusState.first;
		light1_1.FadeOut();
		light1_2.FadeOut();
		light2_1.FadeOut();
		light2_2.FadeOut();
		light3_1.FadeOut();
		light3_2.FadeOut();
		light4_1.FadeOut();
		light4_2.FadeOut();
		leftEye.SetActive(false);
		rightEye.SetActive(false);
		// If the save records a defeat, the dead head is shown, the gate is opened and the state
		// is set to dead, so FernusBegin does nothing. Otherwise the head sleeps with its
		// colliders on and the entrance enabled.
		SavedGame.Load(delegate(SavedGameState s)
		{
			if ((s.defeatedBosses & Boss.Fernus) != 0)
			{
				foreach (GameObject smokething in smoke)
				{
					smokething.SetActive(false);
				}
				foreach (GameObject smokething in blackSmoke)
				{
					smokething.SetActive(true);
				}
				foreach (BoxCollider collider in headColliders)
				{
					collider.enabled = false;
				}
				foreach (BoxCollider collider in headKillZones)
				{
					collider.enabled = false;
				}
				animation.Play("Endframe");
				fernusEntrance.enabled = false;
				rightUpperDoor.animation.Play("Open_Right_gate");
				mouthClosed.SetActive(false);
				mouthOpen.SetActive(false);
				mouthDead.SetActive(true);
				ovenLight.TurnOff();
				fakeOvenLight1.gameObject.SetActive(false);
				fakeOvenLight2.gameObject.SetActive(false);
				currentState = FernusState.dead;
			}
			else
			{
				mouthDead.SetActive(false);
				foreach (GameObject smokething in smoke)
				{
					smokething.SetActive(true);
				}
				foreach (GameObject smokething in blackSmoke)
				{
					smokething.SetActive(false);
				}
				foreach (BoxCollider collider in headColliders)
				{
					collider.enabled = true;
				}
				foreach (BoxCollider collider in headKillZones)
				{
					collider.enabled = true;
				}
				animation.Play("Sleep5");
				if (fernusSnore)
					fernusSnore.Trig();
				fernusEntrance.enabled = true;
			}
		});
	}

	/// <summary>
	/// The dead-state check stops a defeated boss from starting its intro again.
	/// </summary>
	public void FernusBegin()
	{
		if (currentState != FernusState.dead)
			StartCoroutine(PlayerEnter());
	}

	/// <summary>
	/// Plays the intro: doors open, the eyes light, the floor starts and the head roars. MainLoop
	/// starts about 6 seconds after entry, after waits of 1, 1, 0.3, 1.7, 1.5 and 0.5 seconds.
	/// </summary>
	public IEnumerator PlayerEnter()
	{
		if (fernusSnore)
			fernusSnore.TrigStop(false);
		leftKillField.SetActive(true);
		leftKillField2.SetActive(true);
		leftKillField3.SetActive(true);
		furnaceDoorBottom.animation.Play("open_bottom_furnace_door");
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.openfurnance, SoundPriority.Default);
		furnaceDoorTop.animation.Play("open_top_furnace_door");
		skygge.FadeInn();
		if (fernusStart)
			fernusStart.Trig();
		// The floor eases up to 0.02233 local units per physics step over one second.
		AccelerateTo(new AccelerationOrder() { target_speed = 0.02233f, acceleration_seconds = 1, acceleration_method = FloorAcceleration.Linear });
		skygge.enabled = true;
		leftEye.SetActive(true);
		headLightLeft.SetActive(true);
		yield return new WaitForSeconds(1);
		ovenFlame.SetActive(true);
		rightEye.SetActive(true);
		headLightRight.SetActive(true);
		SoundConfig.fade_in(this.gameObject, ovenSound, localSoundConfig.ovenFlame, SoundPriority.Default);
		yield return new WaitForSeconds(1);
		spawner.SpawnerStart();
		animation.Play("Roar5");
		mouthClosed.SetActive(false);
		mouthOpen.SetActive(true);
		fernusCamera.animation.Play("Quake");
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.quake, SoundPriority.Default);

		foreach (exSpriteAnimation jaw in jawAnimations)
		{
			jaw.Play("SteamBlast");
		}
		yield return new WaitForSeconds(0.3f);
		// Fifty steps of 0.1 raise the back flames 5 units over about 5 seconds.
		StartCoroutine(RaiseBackFlames(50));
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.roar, SoundPriority.Default);
		fernusCamera.animation.Stop("Quake");
		fernusCamera.animation.Play("Quake");
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.quake, SoundPriority.Default);
		yield return new WaitForSeconds(1.7f);
		fernusCamera.animation.Stop("Quake");
		fernusCamera.animation.Play("Quake");
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.quake, SoundPriority.Default);
		yield return new WaitForSeconds(1.5f);
		mouthClosed.SetActive(true);
		mouthOpen.SetActive(false);

		yield return new WaitForSeconds(0.5f);
		StartCoroutine("MainLoop");
	}

	/// <summary>
	/// Repeats beam cycles until OnKill or another stop ends it. Each cycle has a one-second
	/// wind-up, two 2.6-second beams and a one-second pause, about 7.2 seconds in all.
	/// </summary>
	public IEnumerator MainLoop()
	{
		flameKillzone.SetActive(false);
		mouth.enabled = true;
		eating = false;
		// The third phase skips this opening pause, so its first beam comes sooner.
		if (currentState != FernusState.third)
			yield return new WaitForSeconds(1);

		// set the fernus cone projection
		while (true)
		{
			// While projections already exist it waits a frame and looks again; the block is only
			// entered after everything has been cleaned up.
			if (fieldProjections.Count == 0)
			{
				try
				{
					var custom_post_transformation = Matrix4x4.identity;
					// The same fixed post-transformation matrix is given to every beam projection
					// MainLoop creates.
					custom_post_transformation.SetRow(0, new Vector4(1.01f, -1.4f, -0.04f, -0.07f));
					custom_post_transformation.SetRow(1, new Vector4(0, 1.02f, 0, 0));
					custom_post_transformation.SetRow(2, new Vector4(0, 0, 1.01f, 0.1f));
					custom_post_transformation.SetRow(3, new Vector4(0, 0.87f, 0.25f, 1.15f));

					animation.CrossFade("Beam");
					SoundConfig.fade_in(this.gameObject, mouthSoundSource, localSoundConfig.beam, SoundPriority.Default);
					SoundConfig.fade_in(this.gameObject, bodySoundSource, localSoundConfig.movement, SoundPriority.Default);

					yield return new WaitForSeconds(1);
					mouthClosed.SetActive(false);
					mouthOpen.SetActive(true);
					var field_spec = new FieldSpec() { custom_post_transformation = custom_post_transformation };
					var p = Create(field_spec);
					// Each projection is parented to fieldSource and placed at local (-0.02839213,
					// 0, 0.01096775), so it follows the source point as the head moves.
					p.transform.parent = fieldSource;
					p.transform.localPosition = Vector3.zero;
					Vector3 conePos = p.transform.localPosition;
					conePos.z = 0.01096775f;
					p.transform.localPosition = conePos;
					conePos = p.transform.localPosition;
					conePos.x = -0.02839213f;
					p.transform.localPosition = conePos;
					yield return new WaitForSeconds(2.6f);

					SoundConfig.fade_out(this.gameObject, bodySoundSource);
					SoundConfig.fade_out(this.gameObject, mouthSoundSource);
					SoundConfig.fade_in(this.gameObject, mouthSoundSource, localSoundConfig.beam, SoundPriority.Default);
					SoundConfig.fade_in(this.gameObject, bodySoundSource, localSoundConfig.movement, SoundPriority.Default);
					// Replaces the first projection with a new one, so the second beam starts from
					// scratch.
					CleanUpFieldProjections();
					field_spec = new FieldSpec() { custom_post_transformation = custom_post_transformation };
					p = Create(field_spec);
					p.transform.parent = fieldSource;
					p.transform.localPosition = Vector3.zero;
					conePos = p.transform.localPosition;
					conePos.z = 0.01096775f;
					p.transform.localPosition = conePos;
					conePos = p.transform.localPosition;
					conePos.x = -0.02839213f;
					p.transform.localPosition = conePos;
					yield return new WaitForSeconds(2.6f);

					SoundConfig.fade_out(this.gameObject, bodySoundSource);
					SoundConfig.fade_out(this.gameObject, mouthSoundSource);
					CleanUpFieldProjections();
					yield return new WaitForSeconds(1);
				}
				finally
				{
					// Removes any projection left when the try block is left, including when an
					// exception passes through it.
					CleanUpFieldProjections();
				}
			}
			else
				yield return null;
		}
	}

	/// <summary>
	/// Picks textures for levels 0 to 3. Level 1 also turns off the right headlight and level 2 the
	/// left; levels 0 and 3 leave the headlights as they are.
	/// </summary>
	public void DamageLevel(int level)
	{
		mouthClosed.renderer.material.mainTexture = mouthClosedDamageTextures[level];
		mouthOpen.renderer.material.mainTexture = mouthOpenDamageTextures[level];
		face.renderer.material.mainTexture = faceDamageTextures[level];
		if (level == 1)
			headLightRight.SetActive(false);
		else if (level == 2)
			headLightLeft.SetActive(false);
	}

	/// <summary>
	/// Each call grows the flame a little and starts the next call after 0.03 seconds. With steps 7
	/// there are seven growth steps, starting from the zero scale ExtinguishMouthFlames sets.
	/// </summary>
	public IEnumerator ExpandMouthFlame(int steps, float delay)
	{
		yield return new WaitForSeconds(delay);
		Vector3 scale = mouthFlames.transform.localScale;
		scale.x = mouthFlames.transform.localScale.x + 0.00003874590f;
		mouthFlames.transform.localScale = scale;
		scale = mouthFlames.transform.localScale;
		scale.y = mouthFlames.transform.localScale.y + 2.9662944e-05f;
		mouthFlames.transform.localScale = scale;
		steps--;
		if (steps >= 1)
			StartCoroutine(ExpandMouthFlame(steps, 0.03f));
	}

	/// <summary>
	/// Zero x and y scale hide the mouth flame until ExpandMouthFlame grows it again.
	/// </summary>
	public void ExtinguishMouthFlames()
	{
		Vector3 scale = mouthFlames.transform.localScale;
		scale.x = 0;
		mouthFlames.transform.localScale = scale;
		scale = mouthFlames.transform.localScale;
		scale.y = 0;
		mouthFlames.transform.localScale = scale;
	}

	/// <summary>
	/// Lowers the flames 0.1 units every 0.1 seconds and destroys them after the last step. With 20
	/// steps they drop 2 units in about 2 seconds.
	/// </summary>
	public IEnumerator ExtinguishBackFlames(int steps)
	{
		yield return new WaitForSeconds(0.1f);
		Vector3 pos = backFlames.transform.position;
		pos.y = backFlames.transform.position.y - 0.1f;
		backFlames.transform.position = pos;
		steps--;
		if (steps <= 0)
			Destroy(backFlames);
		else
			StartCoroutine(ExtinguishBackFlames(steps));
	}

	/// <summary>
	/// The counterpart of ExtinguishBackFlames: it raises the flames 0.1 per step and leaves them
	/// in place at the end.
	/// </summary>
	public IEnumerator RaiseBackFlames(int steps)
	{
		yield return new WaitForSeconds(0.1f);
		Vector3 pos = backFlames.transform.position;
		pos.y = backFlames.transform.position.y + 0.1f;
		backFlames.transform.position = pos;
		steps--;
		if (steps > 0)
			StartCoroutine(RaiseBackFlames(steps));
	}

	/// <summary>
	/// Waits until the End animation has played for 2.7083333 seconds, then swaps in the dead mouth
	/// and black smoke.
	/// </summary>
	public IEnumerator ChangeJawOnDeath()
	{
		yield return new WaitForSeconds(2.7083333f);
		mouthClosed.SetActive(false);
		mouthOpen.SetActive(false);
		foreach (GameObject smokething in smoke)
		{
			smokething.SetActive(false);
		}
		foreach (GameObject smokething in blackSmoke)
		{
			smokething.SetActive(true);
		}
		mouthDead.SetActive(true);
	}

	/// <summary>
	/// Emission is switched back on because StopChewSmoke turns it off.
	/// </summary>
	public void PlayChewSmoke()
	{
		foreach (ParticleSystem chew in chewSmoke)
		{
			chew.enableEmission = true;
			chew.Play();
		}
	}

	/// <summary>
	/// Emission stops at once, and Stop is only called a second later by ShutOffChewSmoke.
	/// </summary>
	public void StopChewSmoke()
	{
		foreach (ParticleSystem chew in chewSmoke)
		{
			chew.enableEmission = false;
		}
		StartCoroutine(ShutOffChewSmoke());
	}

	public IEnumerator ShutOffChewSmoke()
	{
		yield return new WaitForSeconds(1f);
		foreach (ParticleSystem chew in chewSmoke)
		{
			chew.Stop();
		}
	}

	/// <summary>
	/// Fires the mouth explosions one after another, 0.3 seconds apart, each with its own sound. It
	/// then waits 2 seconds in the third phase or 8 otherwise before fading them, faster in the
	/// third phase.
	/// </summary>
	public IEnumerator ExplodeMouth()
	{
		fernusCamera.animation.Stop();
		fernusCamera.animation.Play("Quake");

		foreach (exSpriteAnimation explosion in mouthExplosions)
		{
			Material mat = explosion.renderer.material;
			Color newCol = mat.GetColor("_TintColor");
			newCol.a = 1;

			explosion.gameObject.renderer.enabled = true;
			mat.SetColor("_TintColor", newCol);
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.mouthExplode, SoundPriority.Default);
			explosion.PlayDefault();

			yield return new WaitForSeconds(0.3f);
		}

		if (currentState == FernusState.third)
		{
			yield return new WaitForSeconds(2);
			StartCoroutine(FadeMouthExplosion(0.1f));
		}
		else
		{
			yield return new WaitForSeconds(8);
			StartCoroutine(FadeMouthExplosion(0.25f));
		}
	}

	/// <summary>
	/// Lowers every explosion's alpha by 0.025 per call and stops when any of them reaches 0.0125
	/// or less. From alpha 1 that takes 40 calls, about 9.75 seconds with a delay of 0.25 or 3.9
	/// seconds with 0.1.
	/// </summary>
	public IEnumerator FadeMouthExplosion(float delay)
	{
		bool stop = false;
		foreach (exSpriteAnimation explosion in mouthExplosions)
		{
			Material mat = explosion.renderer.material;
			Color newCol = mat.GetColor("_TintColor");
			newCol.a -= 0.025f;
			mat.SetColor("_TintColor", newCol);
			if (newCol.a <= 0.0125f)
				stop = true;
		}
		if (!stop)
		{
			yield return new WaitForSeconds(delay);
			StartCoroutine(FadeMouthExplosion(delay));
		}
	}


	/// <summary>
	/// Another name for coalEaten, so writing it changes how many more items OnKill needs before a
	/// phase sequence.
	/// </summary>
	public int deathCounter
	{
		get { return coalEaten; }
		set { coalEaten = value; }
	}
}
