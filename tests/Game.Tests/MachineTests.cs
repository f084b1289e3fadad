/*
 * Builds the machines and props a level places out of bare GameObjects inside Host.Build, then
 * drives them through the host loop and asserts positions, rotations, playing animations and
 * sounds after counted frames. Frame counts are read as 60 to a second, the rate the tests' own
 * comments assume. Each test builds its own objects, and the constructor sets up the player prefab
 * before any test runs. Reflection helpers fill private serialized fields the way scene data
 * would. Tests that use a Scene call TurnOn before stepping and TurnOff or TurnOn again to check
 * what is reset on exit or entry.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// Issue 20: the machines and props a level places, built as a scene holds them and run through
/// the host loop.
public class MachineTests : World
{
	public MachineTests()
	{
		PlayerPrefab();
		// Host.Reset sends no OnDestroy, so scenes of an earlier test would stay listed.
		Scene.allScenes.Clear();
	}

	/// <summary>
	/// A kinematic body ignores gravity and contacts, so only the component under test moves it;
	/// the body is returned so the test can read its position later.
	/// </summary>
	static Rigidbody Kinematic(GameObject g)
	{
		var body = g.AddComponent<Rigidbody>();
		body.isKinematic = true;
		return body;
	}

	/// <summary>
	/// Sets an absolute z angle, so a loop can pass values above 360; eulerAngles reads the angle
	/// back normalized to 0–360.
	/// </summary>
	static void Turn(Transform t, float z)
	{
		t.eulerAngles = new Vector3(0f, 0f, z);
	}

	/// <summary>
	/// Fills the private serialized "cogs" list (a private Cog class of transform and
	/// rotationSpeed), as the scene's data would.
	/// </summary>
	static void Cogs(MonoBehaviour owner, Transform cog, float rotationSpeed)
	{
		// The owner's type needs a non-public instance field named "cogs" holding an array, or the
		// next line fails, since GetElementType returns null for a non-array type.
		FieldInfo field = owner.GetType().GetField("cogs", BindingFlags.Instance | BindingFlags.NonPublic);
		Type type = field.FieldType.GetElementType();
		// The true argument lets Activator use a non-public parameterless constructor.
		object entry = Activator.CreateInstance(type, true);
		type.GetField("transform").SetValue(entry, cog);
		type.GetField("rotationSpeed").SetValue(entry, rotationSpeed);
		// The field is replaced by a one-element array, dropping anything it held before.
		Array list = Array.CreateInstance(type, 1);
		list.SetValue(entry, 0);
		field.SetValue(owner, list);
	}

	/// <summary>
	/// SoundConfig.json has no entries for these registers: the test gives the group a clip.
	/// </summary>
	static void Clip(SoundGroupMany group, string name)
	{
		// The clip's name is what later asserts compare against the playing source's clip.name.
		group.sound = new[] { new AudioClip(name, 1f) };
	}

	static AudioSource Playing(GameObject g)
	{
		// Returns null when nothing is playing, which tests use to assert silence; with several
		// playing sources only the first in component order comes back.
		return Array.Find(g.GetComponents<AudioSource>(), s => s.isPlaying);
	}

	[Fact]
	public void AMasterCogTurnsItsSlavesByTheTeethTicksPerSectorAndSlavesGoBackOnSceneExit()
	{
		// The master's small-cog sound group must have a clip before the cog can play anything.
		Clip(SoundConfig.config.cog.small, "cog_small");
		Scene scene = null;
		Transform master = null, slave = null;
		Host.Build(() => {
			var root = new GameObject("Works");
			scene = root.AddComponent<Scene>();
			var small = Child(root, "Slave", Vector3.zero);
			small.AddComponent<AudioSourcePool>();
			var slaveCog = small.AddComponent<Cog>();
			slaveCog.teeth = 12;
			slave = small.transform;
			var big = Child(root, "Master", Vector3.zero);
			big.AddComponent<AudioSourcePool>();
			var masterCog = big.AddComponent<Cog>();
			masterCog.usesAudioSources = true;
			masterCog.soundSize = CogSoundSize.Small;
			masterCog.slaves = new[] { slaveCog };
			master = big.transform;
		});
		// The scene is turned on before the first step; standing still, the master plays no sound.
		scene.TurnOn();
		Host.Step();
		Assert.Null(Playing(master.gameObject));

		Turn(master, 60f);            // one tooth of six: the slave (twelve teeth) turns back half as far
		Host.Step();
		// Worked number: one tooth of twelve is 30°, and a turn of −30° reads back as 360 − 30 =
		// 330.
		Assert.Equal(330f, slave.eulerAngles.z, 2);
		Assert.Equal("cog_small", Playing(master.gameObject).clip.name);

		// The loop sets z to 120, 180, … 420 with one step each, so every sector crossing is seen;
		// the master's total of 420° is seven 60° teeth, so the slave is 7 × 30 = 210° back.
		for (float z = 120f; z <= 420f; z += 60f) { Turn(master, z); Host.Step(); }
		Assert.Equal(360f - 210f, slave.eulerAngles.z, 2);   // seven teeth on, past a full turn of the master

		// TurnOff resets at once, because the assert follows with no Host.Step in between.
		scene.TurnOff(false);
		Assert.Equal(0f, slave.eulerAngles.z, 2);
	}

	[Fact]
	public void AFloatMagnetPlatformSetOffByAButtonTravelsToItsOtherEndTurningItsCogsAndIsBackOnSceneExit()
	{
		Scene scene = null;
		Transform platform = null, moverCog = null, rotaterCog = null;
		Host.Build(() => {
			var root = new GameObject("Shaft");
			scene = root.AddComponent<Scene>();
			var left = Child(root, "Left", Vector3.zero);
			var right = Child(root, "Right", new Vector3(6f, 0f, 0f));
			var g = Child(root, "Platform", Vector3.zero);
			platform = g.transform;
			moverCog = Child(g, "CogA", Vector3.zero).transform;
			rotaterCog = Child(g, "CogB", Vector3.zero).transform;
			var mover = g.AddComponent<FloatMagnetMover>();
			mover.leftTarget = left.transform;
			mover.rightTarget = right.transform;
			mover.moveSpeed = 0.05f;                  // 3 units a second
			// The mover's cog is set to +10° per unit and the CogRotater's cog to −10°, which the
			// asserts below check against position.x.
			Cogs(mover, moverCog, 10f);
			Cogs(g.AddComponent<CogRotater>(), rotaterCog, -10f);
			// PBTriggerOnStart with a PBInvoke naming FloatMagnetMover.Move starts the trip with
			// no input, as a wired button would.
			g.AddComponent<PBTriggerOnStart>();
			var invoke = g.AddComponent<PBInvoke>();
			invoke.targetScriptName = "FloatMagnetMover";
			invoke.targetMethodName = "Move";
		});
		scene.TurnOn();
		// After 60 frames at 3 units a second the platform is near x = 3, half of the 6-unit trip.
		Host.Run(60);
		Assert.InRange(platform.position.x, 2.8f, 3.2f);
		// At x = 3 the mover's cog reads 30° and the rotater's cog reads 360 − 30 = 330°.
		Assert.Equal(platform.position.x * 10f, moverCog.eulerAngles.z, 1);
		Assert.Equal(360f - platform.position.x * 10f, rotaterCog.eulerAngles.z, 1);

		Host.Run(60);                 // stops within 0.3 of the right end
		Assert.InRange(platform.position.x, 5.7f, 5.75f);
		// Ten more frames leave it in the same band, so it has stopped and is not creeping on.
		Host.Run(10);
		Assert.InRange(platform.position.x, 5.7f, 5.75f);

		// On scene exit the platform is back at exactly x = 0, not left partway along.
		scene.TurnOff(false);
		Assert.Equal(0f, platform.position.x);
	}

	[Fact]
	public void ElevatorKartsRunRoundItsLoopAndADeactivatorHidesAKartsColliderForAWhile()
	{
		Rigidbody first = null, second = null;
		GameObject floor = null;
		Host.Build(() => {
			var elevator = Child(null, "Elevator", Vector3.zero);
			elevator.transform.localScale = new Vector3(2f, 4f, 1f);   // a loop 8 + 2π long
			var e = elevator.AddComponent<Elevator>();
			e.speed = 20f;                            // 0.2 along the loop each fixed step
			first = Kinematic(Child(null, "Kart1", Vector3.zero));
			floor = Box(first.gameObject, "Floor", Vector3.zero, new Vector3(0.5f, 0.2f, 1f), false);
			floor.AddComponent<Tag>();
			second = Kinematic(Child(null, "Kart2", Vector3.zero));
			// The asserts expect the two karts spread half the loop apart.
			e.karts = new[] { first, second };
			// The deactivator is a trigger box at y = 3 on the loop's axis; its 0.2 s duration is
			// about 12 frames.
			Box(null, "Deactivator", new Vector3(0f, 3f, 0f), new Vector3(0.4f, 0.4f, 2f), true)
				.AddComponent<ElevatorColliderDeactivator>().duration = 0.2f;
		});
		Host.Run(12);                 // ten fixed steps: 2 up the right side
		// The first kart is at x = 1, half the 2-unit width, and the second is mirrored at x = −1.
		Assert.Equal(1f, first.position.x, 2);
		Assert.Equal(0f, first.position.y, 2);
		Assert.Equal(-1f, second.position.x, 2);     // half the loop ahead, on the left side
		Assert.Equal(0f, second.position.y, 2);
		Assert.True(floor.activeSelf);

		Host.Run(22);                 // over the top of the loop, through the deactivator
		// Only the child holding the Tag and the box collider is switched off; the kart object
		// itself stays active.
		Assert.False(floor.activeSelf);
		Assert.True(first.gameObject.activeSelf);
		// Fifteen more frames pass the 0.2 s duration, so the floor is back, and the kart has come
		// round to the left side (x < 0).
		Host.Run(15);
		Assert.True(floor.activeSelf);
		Assert.True(first.position.x < 0f);
	}

	[Fact]
	public void HoldingTheKeyMovesACurvePlatformAlongTheCurveToTheNextTargetAndNoFurtherThanTheLast()
	{
		Transform platform = null;
		Host.Build(() => {
			var g = new GameObject("Platform");
			platform = g.transform;
			var move = g.AddComponent<CurveMovement>();
			move.increaseIndexMovementKey = InputType.MoveRight;
			move.decreaseIndexMovementKey = InputType.MoveLeft;
			move.movementCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			move.targets = new CurveMovement.MovementTarget[2];
			for (int i = 0; i < 2; i++)
				move.targets[i] = new CurveMovement.MovementTarget { index = i, target = Child(null, "T" + i, new Vector3(4f * i, 0f, 0f)).transform };
		});
		// The test relies on D driving InputType.MoveRight and A driving MoveLeft.
		Host.Press(KeyCode.D);
		Host.Run(33);
		Assert.InRange(platform.position.x, 1.7f, 2.4f);   // half way after half the curve
		Host.Run(60);                 // held on at the last target: it stays there
		Host.Release(KeyCode.D);
		// An exact 4 shows the platform is placed on the target, not left short of it by the
		// curve.
		Assert.Equal(4f, platform.position.x);

		Host.Press(KeyCode.A);
		// Only three frames of A are pressed; the trip back to target 0 must finish after the key
		// is released.
		Host.Run(3);
		Host.Release(KeyCode.A);      // once set off it goes all the way
		Host.Run(70);
		Assert.Equal(0f, platform.position.x);
	}

	[Fact]
	public void AKeyPressEasesTheMapToTheNextTargetWithItsSoundAndTheTooFarSoundAtTheEnd()
	{
		Transform map = null;
		GameObject right = null, rightTooFar = null;
		Host.Build(() => {
			var g = new GameObject("Map");
			map = g.transform;
			var move = g.AddComponent<EaseInMovement>();
			move.increaseIndexMovementKey = InputType.MoveRight;
			move.decreaseIndexMovementKey = InputType.MoveLeft;
			move.targets = new EaseInMovement.MovementTarget[2];
			for (int i = 0; i < 2; i++)
				move.targets[i] = new EaseInMovement.MovementTarget { index = i, target = Child(null, "T" + i, new Vector3(10f * i, 0f, 0f)).transform };
			// Each sound is its own object, a PBSound fired through a PBTrigger, so Playing(right)
			// shows which of the four sounds the movement chose.
			move.increaseSound = Sound("right", out right);
			move.increaseSoundTooFar = Sound("rightTooFar", out rightTooFar);
			move.decreaseSound = Sound("left", out _);
			move.decreaseSoundTooFar = Sound("leftTooFar", out _);
		});
		Host.Press(KeyCode.D);
		Host.Run(2);
		Host.Release(KeyCode.D);
		// The expected clip name is the register and the sound name joined by an underscore.
		Assert.Equal("mapGallery_right", Playing(right).clip.name);
		Host.Run(10);
		Assert.InRange(map.position.x, 6f, 9.5f);    // eases: most of the way in a sixth of a second
		Host.Run(60);
		Assert.Equal(10f, map.position.x, 2);

		// A second press at the last target plays the too-far sound and leaves the map at x = 10.
		Host.Press(KeyCode.D);
		Host.Run(2);
		Host.Release(KeyCode.D);
		Assert.Equal("mapGallery_rightTooFar", Playing(rightTooFar).clip.name);
		Host.Run(30);
		Assert.Equal(10f, map.position.x, 2);
	}

	/// <summary>
	/// Makes a new root object with a PBSound whose register and name select its clip, and returns
	/// the PBTrigger the mover fires; the out parameter lets a test read that object's
	/// AudioSources.
	/// </summary>
	static PBTrigger Sound(string name, out GameObject g)
	{
		g = new GameObject(name);
		g.AddComponent<AudioSourcePool>();
		var sound = g.AddComponent<PBSound>();
		sound.register = "mapGallery";
		sound.soundName = name;
		return g.AddComponent<PBTrigger>();
	}

	[Fact]
	public void TheCrusherCrushesOnTheSixthPushOpensWhenItsClipEndsAndResetsOnSceneEnter()
	{
		Scene scene = null;
		PBTrigger button = null;
		VWCrusher crusher = null;
		Animation press = null, door = null, cog = null;
		Host.Build(() => {
			var root = new GameObject("Junkyard");
			scene = root.AddComponent<Scene>();
			var g = Child(root, "Crusher", Vector3.zero);
			g.AddComponent<AudioSourcePool>();
			// The press Animation gets three clips, and "crush" runs 0.5 s with an event at its
			// end that calls FinishedCrush.
			press = Animated(g, "closed", 0.1f);
			Animated(g, "open", 1f);
			Animated(g, "crush", 0.5f);
			press["crush"].clip.AddEvent(new AnimationEvent { functionName = "FinishedCrush", time = 0.5f });
			crusher = g.AddComponent<VWCrusher>();
			button = g.AddComponent<PBTrigger>();
			crusher.vwBall = Child(root, "Ball", Vector3.zero);
			crusher.killZone = Child(root, "KillZone", Vector3.zero);
			crusher.electricityOne = Child(root, "Spark1", Vector3.zero);
			crusher.electricityTwo = Child(root, "Spark2", Vector3.zero);
			// The door and first cog Animations are kept in locals so later asserts can read
			// whether they are playing.
			crusher.metalDoor = door = Animated(Child(root, "Door", Vector3.zero), "slide", 0.3f);
			crusher.cogOne = cog = Animated(Child(root, "Cog1", Vector3.zero), "CogAnimation2", 0.5f);
			crusher.cogTwo = Animated(Child(root, "Cog2", Vector3.zero), "Cog3Animation", 0.5f);
			crusher.cogThree = Animated(Child(root, "Cog3", Vector3.zero), "Cog4Animation", 0.5f);
			crusher.cogFour = Animated(Child(root, "Cog4", Vector3.zero), "CogAnimation", 0.5f);
		});
		scene.TurnOn();
		// After TurnOn and one step, the ball and the sparks start hidden.
		Host.Step();
		Assert.False(crusher.vwBall.activeSelf);
		Assert.False(crusher.electricityOne.activeSelf);

		// Five pushes, each with a step, do not crush; the sixth does, so the crusher counts
		// pushes.
		for (int i = 0; i < 5; i++) { button.PushButton(); Host.Step(); }
		Assert.False(press.IsPlaying("crush"));
		button.PushButton();
		Host.Step();
		Assert.True(press.IsPlaying("crush"));
		Assert.True(cog.IsPlaying("CogAnimation2"));
		// The source is kept so the test can check that this same source stops on scene exit.
		AudioSource compactor = Playing(crusher.gameObject);
		Assert.Equal("other_compactor", compactor.clip.name);

		// 32 frames is just past the 0.5 s crush clip, which is 30 frames.
		Host.Run(32);                 // the crush clip ends: FinishedCrush
		Assert.True(press.IsPlaying("open"));
		Assert.True(crusher.vwBall.activeSelf && crusher.killZone.activeSelf);
		Assert.True(crusher.electricityOne.activeSelf && crusher.electricityTwo.activeSelf);
		Assert.True(door.isPlaying);

		// Exit stops the compactor sound; on entry, with no step in between, the press is back on
		// "closed", the ball is hidden and the door has stopped.
		scene.TurnOff(false);
		Assert.False(compactor.isPlaying);
		scene.TurnOn();
		Assert.True(press.IsPlaying("closed"));
		Assert.False(crusher.vwBall.activeSelf);
		Assert.False(door.isPlaying);
	}

	[Fact]
	public void AWheelRespawnerSpawnsOneFrozenWheelUnderTheSceneReleasesItAndRemovesItOnSceneEnter()
	{
		GameObject root = null;
		WheelRespawner respawner = null;
		Host.Build(() => {
			// A ground box for the released wheel to fall onto; it is not under the scene root.
			Box(null, "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(20f, 1f, 2f), false);
			root = new GameObject("Mill");
			root.AddComponent<Scene>();
			// The Wheel template has a collider and a Rigidbody that is not kinematic; the asserts
			// expect Spawn to place a frozen copy under the scene root.
			var wheel = Host.BuildPrefab("Wheel", w => {
				w.AddComponent<BoxCollider>();
				w.AddComponent<Rigidbody>();
			});
			var g = Child(root, "Respawner", Vector3.zero);
			respawner = g.AddComponent<WheelRespawner>();
			respawner.spawnpoint = Child(root, "SpawnPoint", new Vector3(3f, 4f, 1f)).transform;
			respawner.wheelSource = wheel;
			respawner.scene = root.transform;
			g.AddComponent<PBTriggerOnStart>();
			var invoke = g.AddComponent<PBInvoke>();
			invoke.targetScriptName = "WheelRespawner";
			invoke.targetMethodName = "Spawn";
		});
		Host.Run(10);
		// Assert.Single shows exactly one body under root after ten frames, so PBTriggerOnStart
		// ran Spawn once.
		Rigidbody spawned = Assert.Single(root.GetComponentsInChildren<Rigidbody>());
		Assert.Equal(new Vector3(3f, 4f, 1f), spawned.position);
		// The spawned wheel reads 270° about x from eulerAngles.
		Assert.Equal(270f, spawned.transform.eulerAngles.x, 2);
		Assert.True(spawned.isKinematic);

		respawner.ReleaseWheel();
		Host.Run(30);
		Assert.False(spawned.isKinematic);
		// Once released, the wheel sits at z = 0 although it spawned at z = 1, and it has dropped
		// below y = 3.
		Assert.Equal(0f, spawned.position.z);
		Assert.True(spawned.position.y < 3f);

		respawner.Spawn();            // the same wheel goes back, frozen again
		Host.Run(10);
		// Assert.Same shows Spawn reuses the existing wheel and does not make a second one.
		Assert.Same(spawned, Assert.Single(root.GetComponentsInChildren<Rigidbody>()));
		Assert.Equal(4f, spawned.position.y, 2);
		Assert.True(spawned.isKinematic);

		respawner.OnSceneEnter();
		Host.Step();
		// A destroyed Unity object compares as false, and the step lets the destroy take effect
		// first.
		Assert.False(spawned);
	}

	[Fact]
	public void EachChargeThroughTheAlternatingCurrentLightsABarAndTheFourthRaisesTheBridge()
	{
		Rigidbody charge = null;
		Renderer[] bars = new Renderer[4];
		Animation bridge = null;
		Host.Build(() => {
			var current = Box(null, "Current", Vector3.zero, new Vector3(1f, 1f, 1f), true).AddComponent<AlternatingCurrent>();
			for (int i = 0; i < 4; i++)
			{
				bars[i] = Child(null, "Bar" + i, Vector3.zero).AddComponent<MeshRenderer>();
				bars[i].enabled = false;
			}
			current.ActivationBar1 = bars[0].gameObject;
			current.ActivationBar2 = bars[1].gameObject;
			current.ActivationBar3 = bars[2].gameObject;
			current.ActivationBar4 = bars[3].gameObject;
			bridge = Animated(Child(null, "Bridge", Vector3.zero), "bridge", 2f);
			current.AnimationContainer = bridge.gameObject;
			// The charge starts 5 units away, outside the trigger at the origin.
			charge = Kinematic(Box(null, "Charge", new Vector3(5f, 0f, 0f), new Vector3(0.5f, 0.5f, 0.5f), false));
		});
		for (int i = 0; i < 4; i++)
		{
			Assert.False(bars[i].enabled);
			// Each pass moves the charge into the trigger for three frames and back out; the bars
			// light in order, and only the fourth pass starts "bridge".
			charge.position = Vector3.zero;
			Host.Run(3);
			charge.position = new Vector3(5f, 0f, 0f);
			Host.Run(3);
			Assert.True(bars[i].enabled);
			Assert.Equal(i == 3, bridge.IsPlaying("bridge"));
		}
	}

	[Fact]
	public void TurningAWheelSlidesTheCurrentAlongByTwoPerTurnAndLightsItsDynamo()
	{
		Transform wheel = null;
		Rigidbody slider = null;
		Light lamp = null;
		Host.Build(() => {
			var w = new GameObject("Wheel");
			wheel = w.transform;
			lamp = Child(w, "Lamp", Vector3.zero).AddComponent<Light>();
			w.AddComponent<Dynamo>().lightToChange = lamp;
			slider = Kinematic(Child(null, "Slider", new Vector3(5f, 1f, 0f)));
			// The slider starts at x = 5, y = 1 and follows the wheel's turning through
			// AlternatingCurrent2.
			slider.gameObject.AddComponent<AlternatingCurrent2>().target = wheel;
		});
		Host.Step();
		float z = 0f;
		for (int i = 0; i < 180; i++) { z += 3f; Turn(wheel, z); Host.Step(); }   // a turn and a half
		Assert.Equal(25f, lamp.intensity, 2);       // 3 degrees a frame: 3 × 100 × 1/60 × 5
		Host.Step();
		// One and a half turns at two units a turn move the slider 3, giving 5 + 3 = 8, while y
		// stays 1.
		Assert.Equal(5f + 3f, slider.position.x, 2);
		Assert.Equal(1f, slider.position.y);
		Host.Step();
		// After two frames without turning, the intensity is 0.
		Assert.Equal(0f, lamp.intensity);
	}

	[Fact]
	public void FiveStaffHitsBreakTheDebrisBarrierWhichIsSavedOpenAndGoneOnTheNextLoad()
	{
		// Starts a new saved game, so the Pipes barrier is still closed when the level builds it.
		SavedGame.NewGame(1);
		// The level is registered as a builder, so each LoadLevel builds it again from scratch.
		Host.RegisterLevel("Tunnel", () => {
			var g = Box(null, "Debris", Vector3.zero, new Vector3(2f, 4f, 2f), true);
			g.AddComponent<AudioSourcePool>();
			var barrier = g.AddComponent<DebrisBarrier>();
			barrier.barrier = Barrier.Pipes;
			barrier.rumbleAnim = Animated(Child(g, "Rumble", Vector3.zero), "DebrisBarrierRumble", 1f);
			barrier.rumbleAnim["DebrisBarrierRumble"].wrapMode = WrapMode.Loop;
			barrier.backgroundPiece = Child(g, "Background", Vector3.zero);
			barrier.staffCollider = Child(g, "StaffCollider", Vector3.zero);
			barrier.loopingHurtParticles = Child(g, "Hurt", Vector3.zero).AddComponent<ParticleSystem>();
			barrier.loopingHurtParticles.enableEmission = false;
			var piece = Child(null, "Piece", new Vector3(0f, 1f, 0f)).AddComponent<Rigidbody>();
			piece.isKinematic = true;
			piece.useGravity = false;
			barrier.debrisPieces = new[] { piece };
		});
		Host.LoadLevel("Tunnel");
		var debris = Object.FindObjectOfType(typeof(DebrisBarrier)) as DebrisBarrier;
		Host.Step();
		AnimationState rumble = debris.rumbleAnim["DebrisBarrierRumble"];
		// Speed 0 means the looping rumble is held still until hits start.
		Assert.Equal(0f, rumble.speed);

		// The staff held against the barrier: its trigger pulses on every 0.2 s, a hit each time.
		Host.Build(() => Box(null, "Staff", Vector3.zero, new Vector3(0.5f, 0.5f, 1f), true).AddComponent<StaffChargeHand>());
		Host.Run(45);                 // four hits
		Assert.Equal(1f, rumble.speed);
		Assert.True(debris.loopingHurtParticles.enableEmission);
		// After four hits the barrier rumbles and hurts, but its pieces stay kinematic until the
		// fifth hit.
		Assert.True(debris.debrisPieces[0].isKinematic);

		Host.Run(8);                  // the fifth
		Rigidbody piece = debris.debrisPieces[0];
		Assert.False(piece.isKinematic);
		Assert.True(piece.velocity.y > 0f);
		Assert.False(debris.backgroundPiece.activeSelf);
		Assert.False(debris.staffCollider.activeSelf);
		// The Load callback checks that the Pipes flag is now set in openBarriers.
		SavedGame.Load(s => Assert.Equal(Barrier.Pipes, s.openBarriers & Barrier.Pipes));
		Host.Run(250);                // four seconds on, it is cleaned up
		Assert.False(debris);

		Host.LoadLevel("Tunnel");
		Host.Step();
		// On the second load the saved open flag means no DebrisBarrier is left in the level.
		Assert.Null(Object.FindObjectOfType(typeof(DebrisBarrier)));
	}

	[Fact]
	public void AnEngineLoopsItsEngineSoundOnASourceOfItsOwn()
	{
		Clip(SoundConfig.config.drill.engine, "drill_engine");
		GameObject engine = null;
		Host.Build(() => {
			engine = new GameObject("Drill");
			engine.AddComponent<AudioSourcePool>();
			engine.AddComponent<EngineSound>();
		});
		// Two seconds of frames; the engine's source must be both playing and looping by then.
		Host.Run(120);
		AudioSource source = Playing(engine);
		Assert.Equal("drill_engine", source.clip.name);
		Assert.True(source.loop);
	}

	[Fact]
	public void AnExistenceOscillatorIsThereForItsOnTimeAndGoneForItsOffTimeInTurn()
	{
		GameObject block = null;
		Host.Build(() => {
			block = Box(null, "Block", Vector3.zero, Vector3.one, false);
			block.AddComponent<MeshRenderer>();
			var oscillator = block.AddComponent<ExistenceOscillator>();
			oscillator.secondsOn = 1f;
			oscillator.secondsOff = 0.5f;
		});
		// 55 frames is about 0.92 s, still inside the 1 s on-time.
		Host.Run(55);
		Assert.True(block.renderer.enabled && block.collider.enabled);
		Host.Run(20);                 // 1.25 s
		Assert.False(block.renderer.enabled || block.collider.enabled);
		Host.Run(20);                 // 1.58 s: back
		Assert.True(block.renderer.enabled && block.collider.enabled);
	}

	[Fact]
	public void APushShowsTheWalkerWhichPassesThePushOnStepsAtEachClipEndAndHidesAfterItsCycles()
	{
		GameObject walker = null, gate = null;
		Host.Build(() => {
			walker = new GameObject("Walker");
			var sprite = walker.AddComponent<exSprite>();
			var frames = walker.AddComponent<exSpriteAnimation>();
			// With playAutomatically off, the sprite stays hidden until the delayed push starts
			// "walk".
			frames.playAutomatically = false;
			var walk = new exSpriteAnimClip();
			walk.name = "walk";
			walk.wrapMode = WrapMode.Once;
			walk.AddFrame(null, 0, 0.2f);
			// The WalkRight event at 0.2 s, the clip's end, is where each step is taken.
			walk.eventInfos.Add(new exSpriteAnimClip.EventInfo { time = 0.2f, methodName = "WalkRight" });
			frames.animations.Add(walk);
			var delay = walker.AddComponent<PBTriggerDelay>();
			delay.delay = 0.5f;
			delay.startCountingOnAwake = true;
			walker.AddComponent<PBEx2DAnimationActivator>().animationName = "walk";
			var w = walker.AddComponent<ExSpriteAnimationWalker>();
			w.animationName = "walk";
			w.cycles = 3;
			// Each step moves 1 on x, and three cycles end the walk at x = 3.
			w.delta = new Vector2(1f, 0f);
			var start = new GameObject("Start");
			gate = new GameObject("Gate");
			gate.SetActive(false);
			// The start target activates the inactive gate, so the gate turning on shows that the
			// walker passed the push on.
			start.AddComponent<PBActivator>().remoteTarget = gate;
			w.startTarget = start;
		});
		var shown = walker.GetComponent<exSprite>();
		// 25 frames is about 0.42 s, before the 0.5 s delay, so the sprite is still hidden.
		Host.Run(25);
		Assert.False(shown.enabled);
		Host.Run(10);                 // 0.58 s: pushed, walking
		Assert.True(shown.enabled);
		Assert.False(gate.activeSelf);
		Host.Run(12);                 // 0.78 s: the first step
		Assert.True(gate.activeSelf);
		Assert.Equal(1f, walker.transform.position.x);
		Host.Run(40);                 // 1.45 s: three steps, then hidden
		Assert.Equal(3f, walker.transform.position.x);
		Assert.False(shown.enabled);
		Host.Run(30);
		Assert.Equal(3f, walker.transform.position.x);
	}

	[Fact]
	public void OnlyATaggedBodyEnteringTheLShapeMoverRotatesTheLShape()
	{
		Animation lshape = null;
		Host.Build(() => {
			Box(null, "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(10f, 1f, 2f), false);
			lshape = Animated(new GameObject("LShape"), "RotateLshape", 1f);
			Box(null, "Mover", new Vector3(0f, 1f, 0f), new Vector3(4f, 2f, 2f), true).AddComponent<LshapeMover>().lshape = lshape.gameObject;
			// An untagged rock falls into the mover first, and the L shape must not move for it.
			Box(null, "Rock", new Vector3(-1f, 4f, 0f), Vector3.one, false).AddComponent<Rigidbody>();
		});
		Host.Run(60);
		Assert.False(lshape.isPlaying);
		var ball = Box(null, "Ball", new Vector3(1f, 4f, 0f), Vector3.one, false);
		ball.AddComponent<Rigidbody>();
		// Only this ball carries Tag, and the asserts expect the rotation once it drops into the
		// mover.
		ball.AddComponent<Tag>();
		Host.Run(40);
		Assert.True(lshape.IsPlaying("RotateLshape"));
	}

	[Fact]
	public void ThePlayerWalkingIntoAMonoTunnelComesOutAtItsExitTurnedWithTheTeleportSound()
	{
		GameObject tunnel = null;
		Player player = null;
		Host.Build(() => {
			Box(null, "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(60f, 1f, 2f), false);
			tunnel = Box(null, "Tunnel", new Vector3(3f, 1f, 0f), new Vector3(1f, 2f, 2f), true);
			tunnel.AddComponent<AudioSource>().playOnAwake = false;
			var mono = tunnel.AddComponent<MonoTunnel>();
			// The exit is at x = 20, far past anywhere the player could walk in the loop's frames.
			mono.exit = Child(null, "Exit", new Vector3(20f, 0.7f, 0f)).transform;
			mono.flipMode = MonoTunnel.MonoTunnelFlipMode.Turn;
			mono.playSound = true;
			player = SpawnPlayer(0f);
		});
		Host.Run(10);
		Assert.True(player.transform.localScale.x > 0f);
		Host.Press(KeyCode.D);        // until the tunnel takes the player, then let go of the key
		// The loop stops at 60 frames, at x = 10, or when the scale turns negative, whichever
		// comes first, so the key is let go right after the tunnel takes the player.
		for (int i = 0; i < 60 && player.transform.position.x < 10f && player.transform.localScale.x > 0f; i++) Host.Step();
		Host.Release(KeyCode.D);
		Host.Run(2);
		Assert.InRange(player.transform.position.x, 19.5f, 20.5f);
		// A negative localScale.x shows the Turn flip mode reversed the player's facing.
		Assert.True(player.transform.localScale.x < 0f);
		Assert.Equal("other_teleportation", tunnel.audio.clip.name);
		Assert.True(tunnel.audio.isPlaying);
	}

	[Fact]
	public void AnIngotLandingOnAFlowerBoxPlatformSoundsOnBothAndABreakingJointSoundsTheBreak()
	{
		Clip(SoundConfig.config.ingot.impactGround, "ingot_impactGround");
		Clip(SoundConfig.config.flowerBoxPlatform.impact, "flowerBox_impact");
		Clip(SoundConfig.config.flowerBoxPlatform.break_loose, "flowerBox_break_loose");
		GameObject platform = null, ingot = null;
		Host.Build(() => {
			platform = Box(null, "FlowerBox", Vector3.zero, new Vector3(4f, 1f, 2f), false);
			platform.AddComponent<AudioSourcePool>();
			platform.AddComponent<FlowerBoxPlatform>();
			ingot = Box(null, "Ingot", new Vector3(0f, 3f, 0f), new Vector3(0.5f, 0.3f, 0.5f), false);
			ingot.AddComponent<Rigidbody>();
			ingot.AddComponent<AudioSourcePool>();
			ingot.AddComponent<Ingot>();
		});
		// Twenty frames is about 0.33 s, and the ingot dropped from y = 3 is still in the air.
		Host.Run(20);
		Assert.Null(Playing(platform));
		Assert.Null(Playing(ingot));
		Host.Run(30);
		Assert.Equal("ingot_impactGround", Playing(ingot).clip.name);
		Assert.Equal("flowerBox_impact", Playing(platform).clip.name);

		// SendMessage calls the OnJointBreak handler directly, the way Unity calls it when a joint
		// breaks, so no joint is needed.
		platform.SendMessage("OnJointBreak");
		Assert.Contains(platform.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "flowerBox_break_loose");
	}

	[Fact]
	public void AHeadBalloonCarriesItsBodyUp()
	{
		Rigidbody balloon = null;
		Host.Build(() => {
			balloon = new GameObject("HeadBalloon").AddComponent<Rigidbody>();
			balloon.mass = 50f;
			balloon.gameObject.AddComponent<headbaloon>();
		});
		Host.Run(60);
		Assert.InRange(balloon.velocity.y, 4f, 4.5f);   // (700 / 50 - 9.81) units/s² for a second
	}

	[Fact]
	public void AProtectiveGateOpenedByItsButtonOpensAgainAfterASceneExit()
	{
		Scene scene = null;
		PBTrigger button = null;
		Animation top = null, bottom = null;
		Host.Build(() => {
			var root = new GameObject("Arena");
			scene = root.AddComponent<Scene>();
			var g = Child(root, "ProtGate", Vector3.zero);
			top = Child(g, "Top", Vector3.zero).AddComponent<Animation>();
			bottom = Child(g, "Bottom", Vector3.zero).AddComponent<Animation>();
			// Each half gets Down, Up and Reset clips, named with its own prefix.
			foreach (string move in new[] { "Down", "Up", "Reset" })
			{
				Animated(top.gameObject, "ProtGateTop" + move, 1f);
				Animated(bottom.gameObject, "ProtGateBot" + move, 1f);
			}
			var gate = g.AddComponent<OlegProtectiveGate>();
			gate.topGate = top;
			gate.botGate = bottom;
			button = g.AddComponent<PBTrigger>();
		});
		scene.TurnOn();
		button.PushButton();
		Host.Step();
		Assert.True(top.IsPlaying("ProtGateTopDown") && bottom.IsPlaying("ProtGateBotDown"));

		scene.TurnOff(false);         // back in its reset place, closed
		Assert.True(top.IsPlaying("ProtGateTopReset") && bottom.IsPlaying("ProtGateBotReset"));
		scene.TurnOn();
		// After re-entry, a push plays Down again on both halves.
		button.PushButton();
		Host.Step();
		Assert.True(top.IsPlaying("ProtGateTopDown") && bottom.IsPlaying("ProtGateBotDown"));
	}
}
