/*
 * Builds trigger objects and the push-button actions beside them the way a scene lays them out,
 * then drives the host loop and held keys and checks what those actions changed. Each test creates
 * its objects inside Host.Build, keeps references in locals captured by the lambda, and reads them
 * after Host.Run or Hold has advanced the frames. The constructor loads the player prefab and
 * empties static registries before every test, because those lists outlive a host reset. Ground,
 * Crate, Gate and Magnet are shared builders, so each test only adds the objects it actually
 * checks.
 */
using UnityEngine;
using Xunit;

/// Issue 20: the push-button wiring. PB triggers, built as a scene holds them, push the PB actions
/// on their object through the host loop; the player prefab walks in where the job needs it.
public class PushButtonTests : World
{
	/// <summary>
	/// xUnit makes a new instance for each test, so this runs before every one of them.
	/// </summary>
	public PushButtonTests()
	{
		// Must come before any SpawnPlayer call made inside a Build lambda.
		PlayerPrefab();
		// Statics of earlier worlds: Host.Reset sends no OnDestroy.
		Scene.allScenes.Clear();
		EndGame.transitionObjects.Clear();
		// The level-start test reads AmbienceController.controllers[0], so this list has to start
		// empty for index 0 to belong to the current world.
		AmbienceController.controllers.Clear();
	}

	/// <summary>
	/// Centred at y -0.5 with height 1, its top face is at y 0 and it spans x -30..30 and z -3..3,
	/// so the player and the crates come to rest on y 0.
	/// </summary>
	static void Ground()
	{
		Box(null, "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(60f, 1f, 6f), false);
	}

	/// <summary>
	/// A unit cube with a Rigidbody, so it falls under physics; the tests drop these to show which
	/// triggers react to bodies other than the player.
	/// </summary>
	static Rigidbody Crate(string name, Vector3 position)
	{
		return Box(null, name, position, Vector3.one, false).AddComponent<Rigidbody>();
	}

	[Fact]
	public void ThePlayerTouchingACollisionTriggerFiresEveryActionOnItAndACrateDoesNot()
	{
		GameObject gate = null, wallA = null, wallB = null, button = null;
		Animation lift = null, fan = null, spring = null;
		Light lamp = null;
		Host.Build(() => {
			Ground();
			var springButton = Box(null, "SpringButton", new Vector3(2.5f, 1f, 0f), new Vector3(1f, 2f, 2f), true);
			spring = Animated(springButton, "PushDown", 0.2f);
			// The checks further down read PushDown's speed: 1 after the player has pressed it
			// down, -1 once PBSpringButtonLockRelease has sent it back up.
			springButton.AddComponent<SpringButton>().limitMode = SpringButtonLimitMode.Trig;

			// The button is 6 deep in z (-3..3), so the crate dropped at z 2 lands inside it
			// without crossing the player's lane.
			button = Box(null, "Button", new Vector3(5.5f, 1f, 0f), new Vector3(1f, 2f, 6f), true);
			button.AddComponent<PBCollisionTrigger>();
			gate = Child(null, "Gate", new Vector3(9f, 1f, 0f));
			// Starting inactive means activeSelf true afterwards can only come from PBActivator.
			gate.SetActive(false);
			button.AddComponent<PBActivator>().remoteTarget = gate;
			wallA = Child(null, "WallA", Vector3.zero);
			wallB = Child(null, "WallB", Vector3.zero);
			button.AddComponent<PBDeactivateArray>().targets = new[] { wallA, wallB };
			lift = Animated(Child(null, "Lift", Vector3.zero), "rise", 1f);
			var raise = button.AddComponent<PBAnimationActivator>();
			raise.animationName = "rise";
			raise.customAnimationTarget = lift;
			fan = Animated(Child(null, "Fan", Vector3.zero), "spin", 1f);
			fan["spin"].wrapMode = WrapMode.Loop;
			// Looping and playing automatically, the fan is already running before the press, so
			// isPlaying false afterwards shows the stopper acted.
			fan.playAutomatically = true;
			button.AddComponent<PBAnimationStopper>().customAnimationTarget = fan;
			lamp = button.AddComponent<Light>();
			// Starts off so that enabled true later comes from PBBehaviourOnOff, which names its
			// target only by the string "Light".
			lamp.enabled = false;
			var onOff = button.AddComponent<PBBehaviourOnOff>();
			onOff.targetComponent = "Light";
			onOff.turnComponent = PBBehaviourOnOff.OnOff.On;
			button.AddComponent<PBSpringButtonLockRelease>().springButton = springButton.GetComponent<SpringButton>();
			// The button's own object ends up inactive, which is checked last, while every other
			// action on it still shows its effect.
			button.AddComponent<PBDeactivator>().skipFirstFrame = true;

			Crate("Crate", new Vector3(5.5f, 4f, 2f));   // falls into the button beside the player's path
			SpawnPlayer(0f);
		});
		// 60 steps is one second: the crate has landed in the button, and the gate is still shut
		// while the fan still runs, so the crate alone fired nothing.
		Host.Run(60);
		Assert.False(gate.activeSelf);
		Assert.True(fan.isPlaying);

		Hold(KeyCode.D, 30);          // over the spring button: it goes down and stays down (Trig)
		Assert.Equal(1f, spring["PushDown"].speed);
		// 30 + 55 = 85 steps of D carry the player from x 0 past the spring button at 2.5 and into
		// the button, which spans x 5..6.
		Hold(KeyCode.D, 55);          // into the button
		Assert.True(gate.activeSelf);
		Assert.False(wallA.activeSelf);
		Assert.False(wallB.activeSelf);
		Assert.True(lift.IsPlaying("rise"));
		Assert.False(fan.isPlaying);
		Assert.True(lamp.enabled);
		Assert.Equal(-1f, spring["PushDown"].speed);   // released: springs back up
		Assert.False(button.activeSelf);
	}

	[Fact]
	public void AHardImpactPushesOnlyWhenTheBodyHitsFasterThanTheLimit()
	{
		GameObject plate = null;
		exSpriteAnimation cracks = null;
		Host.Build(() => {
			plate = Box(null, "Plate", Vector3.zero, new Vector3(4f, 1f, 2f), false);
			// A limit of 6 lies between the two landing speeds noted below (about 3.4 and 10.5),
			// so only the High crate should push.
			plate.AddComponent<PBHardImpact>().limitSpeed = 6f;
			// PBSound plays through this pool. The checks count AudioSource components on the
			// plate: none before the push and exactly one after it.
			plate.AddComponent<AudioSourcePool>();
			var sound = plate.AddComponent<PBSound>();
			sound.register = "other";
			sound.soundName = "activateButton";
			plate.AddComponent<exSprite>();
			cracks = plate.AddComponent<exSpriteAnimation>();
			// Off, so a playing crack can only come from PBEx2DAnimationActivator.
			cracks.playAutomatically = false;
			var crack = new exSpriteAnimClip();
			crack.name = "crack";
			crack.wrapMode = WrapMode.ClampForever;
			crack.AddFrame(null, 0, 0.1f);
			cracks.animations.Add(crack);
			plate.AddComponent<PBEx2DAnimationActivator>().animationName = "crack";

			// Centre 1.6 to resting centre 1.0 is a 0.6 drop: about 0.35 s, and sqrt(2 * 9.81 *
			// 0.6) ≈ 3.4 units/s.
			Crate("Low", new Vector3(-1f, 1.6f, 0f));     // lands at about 3.4 units/s
			// A 6-unit drop takes about 1.1 s, roughly 66 steps, so it lands between the first
			// 40-step check and the second.
			Crate("High", new Vector3(1f, 7f, 0f));       // lands at about 10.5 units/s
		});
		// 40 steps is about 0.67 s: Low has landed and pushed nothing, and High is still falling.
		Host.Run(40);
		Assert.Empty(plate.GetComponents<AudioSource>());
		Assert.False(cracks.IsPlaying("crack"));

		Host.Run(40);
		AudioSource source = Assert.Single(plate.GetComponents<AudioSource>());
		Assert.True(source.isPlaying);
		// The clip name joins the register and the sound name with an underscore.
		Assert.Equal("other_activateButton", source.clip.name);
		Assert.True(cracks.IsPlaying("crack"));
	}

	[Fact]
	public void ALevelStartPushesAtOnceAndADelayedTriggerLoadsTheNextLevelAfterItsDelay()
	{
		Attractor magnet = null;
		Host.RegisterLevel("A", () => {
			// The level-start check reads the first controller listed after this object is built;
			// the constructor emptied that list.
			new GameObject("ambience").AddComponent<AmbienceControllerParent>();
			var start = new GameObject("Start");
			start.AddComponent<PBTriggerOnStart>();
			var ambience = start.AddComponent<PBAmbienceTrigger>();
			ambience.ambienceName = "Street";
			ambience.controller = AmbienceControllerIndex.A1;
			ambience.volume = 96f;
			magnet = new GameObject("Magnet").AddComponent<Attractor>();
			var charge = start.AddComponent<PBSetCharge>();
			charge.target = magnet;
			charge.charge = Charge.Positive;

			var later = new GameObject("Later");
			var delay = later.AddComponent<PBTriggerDelay>();
			// One second counted from enable: 2 + 50 = 52 steps is about 0.87 s and still in A,
			// while 64 steps is about 1.07 s and B has loaded.
			delay.delay = 1f;
			delay.startCountingOnEnable = true;
			later.AddComponent<PBSceneLoader>().sceneName = "B";
		});
		Host.RegisterLevel("B", () => new GameObject("InB"));
		Host.LoadLevel("A");
		Host.Run(2);
		Assert.Equal(Charge.Positive, magnet.charge);
		AudioSource street = Assert.Single(AmbienceController.controllers[0].GetComponent<AudioSourcePool>().EachPlaying());
		Assert.Equal("ambience_Street", street.clip.name);

		Host.Run(50);
		Assert.Equal("A", Application.loadedLevelName);
		Host.Run(12);
		Assert.Equal("B", Application.loadedLevelName);
		Assert.True(GameObject.Find("InB"));
	}

	[Fact]
	public void ALightningTriggerShakesTheCameraAndFadesInSepiaEachTimeItStrikes()
	{
		Animation camera = null, bolt = null;
		SepiaToneEffect sepia = null;
		GameObject flash = null;
		Host.Build(() => {
			var cameraObject = new GameObject("Main Camera");
			cameraObject.AddComponent<Camera>();
			camera = Animated(cameraObject, "Quake", 0.3f);
			Animated(cameraObject, "QuakeBarrier", 0.3f);
			sepia = cameraObject.AddComponent<SepiaToneEffect>();
			// Sepia and its fade both start disabled, so enabled true after a strike shows that
			// PBSepiaFader turned them on.
			sepia.enabled = false;
			var fade = cameraObject.AddComponent<SepiaFade>();
			fade.target = sepia;
			fade.enabled = false;
			cameraObject.AddComponent<CameraController>();

			var lightning = new GameObject("Lightning");
			bolt = Animated(lightning, "strike", 0.2f);
			var trigger = lightning.AddComponent<PBAnimationTrigger>();
			// Equal bounds make the wait exactly 0.5 s, which puts the strikes on fixed frames for
			// the checks below.
			trigger.minimumWaitTime = trigger.maximumWaitTime = 0.5f;
			lightning.AddComponent<PBSpecialEffect>().effect = PBSpecialEffect.effectType.CameraShake;
			lightning.AddComponent<PBSepiaFader>();

			flash = new GameObject("Flash");
			Animated(flash, "flash", 0.2f);
			var once = flash.AddComponent<PBAnimationTrigger>();
			once.minimumWaitTime = once.maximumWaitTime = 0.2f;
			once.fireOnce = true;
		});
		// 25 steps is about 0.42 s: the flash has already fired and finished, and the lightning
		// has not struck yet.
		Host.Run(25);
		Assert.False(camera.isPlaying);
		Assert.False(sepia.enabled);
		Assert.False(flash.activeSelf);      // fired at 0.2 s, gone once its clip ended at 0.4 s

		Host.Run(10);                 // 0.58 s: the first strike
		Assert.True(bolt.IsPlaying("strike"));
		Assert.True(camera.IsPlaying("Quake"));
		Assert.True(sepia.enabled);
		Assert.InRange(sepia.effectAmount, 0.01f, 0.2f);

		Host.Run(20);                 // 0.92 s: the shake is over
		Assert.False(camera.isPlaying);
		Host.Run(10);                 // 1.08 s: the second strike
		Assert.True(camera.IsPlaying("Quake"));
	}

	[Fact]
	public void WhenTheEndGameIsOverTheCoverFadesInAndThePlayerAndMenuAreBlocked()
	{
		GameObject marker = null;
		Renderer cover = null;
		MenuPrefabLoader menu = null;
		Player player = null;
		Host.Build(() => {
			Ground();
			marker = new GameObject("Transition");
			marker.AddComponent<EndGame>();
			var coverObject = new GameObject("Cover");
			cover = coverObject.AddComponent<MeshRenderer>();
			cover.material = new Material(Shader.Find("Transparent/Diffuse")) { color = Color.black };
			var fade = coverObject.AddComponent<Fade>();
			// The black cover starts fully transparent and fades at a rate of 1, so half a second
			// into the fade its alpha sits well inside 0.1..0.9.
			fade.startAsZeroAlpha = true;
			fade.fadeSpeed = 1f;
			menu = new GameObject("Menu").AddComponent<MenuPrefabLoader>();

			var end = new GameObject("End");
			end.AddComponent<PBWhenEndGameIsOver>();
			end.AddComponent<PBFader>().Target = fade;
			// This flag is what the menuBlocked check reads through the loader.
			end.AddComponent<PBInputBlocker>().blockMenuLoader = true;
			player = SpawnPlayer(0f);
		});
		Host.Run(90);
		Object.Destroy(marker);       // the transition ends at 1.5 s: the poll at 2 s sees it, then 5 s more
		Host.Run(318);                // 6.8 s
		Assert.Equal(0f, cover.material.color.a);
		Assert.False(menu.menuBlocked);

		Host.Run(42);                 // 7.5 s
		Assert.InRange(cover.material.color.a, 0.1f, 0.9f);
		Assert.True(menu.menuBlocked);
		float x = player.transform.position.x;
		Hold(KeyCode.D, 30);
		// Holding D for 30 steps moves the player by less than 0.005, which shows input is
		// blocked.
		Assert.Equal(x, player.transform.position.x, 2);
	}

	[Fact]
	public void APushButtonTriggerMovesActivatesAndDeactivatesForThePlayerOrForTheNamedObjectOnly()
	{
		GameObject trigger = null, bridge = null, wall = null, named = null;
		Animation button = null, moverA = null, moverB = null, hatch = null;
		Host.Build(() => {
			Ground();
			trigger = Box(null, "Trigger", new Vector3(4f, 1f, 0f), new Vector3(1f, 2f, 2f), true);
			var push = trigger.AddComponent<PushButtonTrigger>();
			button = Animated(Child(null, "Button", Vector3.zero), "PushDown", 0.2f);
			moverA = Animated(Child(null, "MoverA", Vector3.zero), "Move", 1f);
			moverB = Animated(Child(null, "MoverB", Vector3.zero), "Move", 1f);
			bridge = Child(null, "Bridge", Vector3.zero);
			bridge.SetActive(false);
			wall = Child(null, "Wall", Vector3.zero);
			push.button = button.gameObject;
			push.objectsThatMove = new[] { moverA.gameObject, moverB.gameObject };
			push.objectsThatActivate = new[] { bridge };
			push.objectsThatDeactivate = new[] { wall };
			// Together with destroyAfterFireOnce this removes the trigger's object after its first
			// push, which is what Assert.False(trigger) checks.
			push.fireOnce = true;
			push.destroyAfterFireOnce = true;

			// Six deep in z, like the collision button, so the Boulder crate dropped at z 2 falls
			// into it.
			named = Box(null, "ByName", new Vector3(8f, 1f, 0f), new Vector3(1f, 2f, 6f), true);
			var byName = named.AddComponent<PushButtonTrigger>();
			byName.triggerByNameInsteadOfByPlayer = true;
			byName.nameToTriggerByIfTriggerByName = "Boulder";
			hatch = Animated(Child(null, "Hatch", Vector3.zero), "Move", 1f);
			byName.objectsThatMove = new[] { hatch.gameObject };
			SpawnPlayer(0f);
		});
		// 56 steps walk the player from x 0 into the trigger, which spans x 3.5..4.5.
		Hold(KeyCode.D, 56);
		Assert.True(button.IsPlaying("PushDown"));
		Assert.True(moverA.IsPlaying("Move") && moverB.IsPlaying("Move"));
		Assert.True(bridge.activeSelf);
		Assert.False(wall.activeSelf);
		Assert.False(trigger);

		Hold(KeyCode.D, 80);          // the player through the named trigger: nothing
		Assert.False(hatch.isPlaying);
		// Created outside Host.Build; the name "Boulder" is the one byName listens for.
		Crate("Boulder", new Vector3(8f, 4f, 2f));
		Host.Run(40);
		Assert.True(hatch.IsPlaying("Move"));
	}

	[Fact]
	public void SavedStateGatesPassPushesOnOnlyWhenTheSaveMatches()
	{
		// Slot 1 starts fresh with only TowerRuin found and the game not completed, so
		// RequireTaken and RequireNotCompleted pass while the other two gates fail.
		SavedGame.NewGame(1);
		SavedGame.SaveOrbFound(Orb.TowerRuin);
		GameObject taken = null, notTaken = null;
		Attractor fresh = null, complete = null;
		Host.Build(() => {
			var root = new GameObject("Hall");
			root.AddComponent<Scene>();
			var template = Child(root, "Template", Vector3.zero);
			// The template has no gravity and is inactive; the spawner copies it into SpawnerChild
			// objects, which the checks count under each gate.
			template.AddComponent<Rigidbody>().useGravity = false;
			template.SetActive(false);
			taken = Gate(root, "Taken", template, OrbRequirementMode.RequireTaken);
			notTaken = Gate(root, "NotTaken", template, OrbRequirementMode.RequireNotTaken);

			var start = new GameObject("Start");
			start.AddComponent<PBTriggerOnStart>();
			fresh = Magnet("Fresh");
			complete = Magnet("Complete");
			var a = start.AddComponent<PBRequiresGameCompleted>();
			a.target = fresh.gameObject;
			a.mode = GameCompletedRequirementMode.RequireNotCompleted;
			var b = start.AddComponent<PBRequiresGameCompleted>();
			b.target = complete.gameObject;
			b.mode = GameCompletedRequirementMode.RequireCompleted;
		});
		Host.Run(3);
		Assert.Single(taken.GetComponentsInChildren<SpawnerChild>());
		Assert.Empty(notTaken.GetComponentsInChildren<SpawnerChild>());
		// The Complete magnet's requirement fails, so its strength stays at the 2 that Magnet set.
		Assert.Equal(2f, complete.strength);
		Host.Run(27);                 // half a second: half way up from nothing
		Assert.InRange(fresh.strength, 0.5f, 1.2f);
		Host.Run(60);
		Assert.Equal(2f, fresh.strength, 3);
		// The buffer's maximum is left at the 1 that Magnet gave it.
		Assert.Equal(1f, fresh.GetComponent<MagneticBuffer>().maxStrength, 3);
	}

	/// <summary>
	/// One object holds an orb requirement, a spawner and the spawner's starter; whether a
	/// SpawnerChild appears under it shows whether the requirement let the push through.
	/// </summary>
	static GameObject Gate(GameObject root, string name, GameObject template, OrbRequirementMode mode)
	{
		var g = Child(root, name, Vector3.zero);
		var orb = g.AddComponent<PBRequiresOrb>();
		orb.orb = Orb.TowerRuin;
		orb.mode = mode;
		var spawner = g.AddComponent<Spawner>();
		spawner.target = template;
		spawner.liveSeconds = 0f;
		g.AddComponent<PBSpawnerStarter>();
		return g;
	}

	/// <summary>
	/// Attractor strength 2 with a buffer (idle 0.5, max 1) and a fader aimed at it; a passed
	/// requirement shows as strength ramping back up to 2 over about a second.
	/// </summary>
	static Attractor Magnet(string name)
	{
		var g = new GameObject(name);
		var attractor = g.AddComponent<Attractor>();
		attractor.strength = 2f;
		var buffer = g.AddComponent<MagneticBuffer>();
		buffer.idleStrength = 0.5f;
		buffer.maxStrength = 1f;
		g.AddComponent<PBMagnetFader>().target = attractor;
		return attractor;
	}
}
