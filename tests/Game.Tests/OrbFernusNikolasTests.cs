/*
 * Builds the last three boss fights as scene hierarchies under a level root and drives each one
 * through the host loop with the player present. Each test calls Start with a builder method.
 * Start registers a level whose load callback first sets root and then runs the builder, so the
 * builder can parent its pieces to root and store the boss component in an instance field for the
 * test to read. Helpers such as Until, Staff, FeedCoal and ReturnTheNextShot step the host until a
 * condition holds or a frame budget runs out. Defeated reads the save's boss bitmask to check that
 * a win was stored.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// Issue 18: the last three fights as their scenes hold them: Fernus's furnace, the Orb in its
/// tower, Nikolas in his arena.
public class OrbFernusNikolasTests : World
{
	const string SceneName = "007TrialRun";

	/// <summary>
	/// The current level's root object. It is assigned inside the registered level callback, so it
	/// is only valid once the level has loaded. The Orb test asserts that it is destroyed after the
	/// tower scene replaces this one.
	/// </summary>
	GameObject root;

	/// <summary>
	/// xUnit creates a new instance for each test, so this runs before every test.
	/// </summary>
	public OrbFernusNikolasTests()
	{
		// Clears the static controller list so that AmbienceController.controllers[0] in the Orb
		// test is one made by that test's own level.
		AmbienceController.controllers.Clear();
		// Every boss sound slot is given a freshly constructed sound object.
		SoundConfig.config.bosses = new Bosses
		{
			fernus = new FernusSounds(),
			orb = new OrbSounds(),
			nikolai = new NikolaiSounds()
		};
	}

	/// Loads the level that build fills under a Scene root with ground, then puts the player at
	/// (x, 0.7) and lets it settle.
	Player Start(string level, float x, System.Action build)
	{
		// The player and popup prefabs must exist before LoadWithPlayer spawns the player.
		GameBuilders.BuildPlayerPrefab();
		GameBuilders.BuildPopupPrefab();
		// Sets the controller set that the keyboard presses in the tests' Hold calls go through.
		TeslagradInput.ChangeControllerSetTo(ControllerSet.Standard);
		Host.RegisterLevel(level, () =>
		{
			// root has to be set before build runs, because every builder reads root to parent its
			// objects.
			root = LevelRoot(level, 60f);
			build();
		});
		// Only here does the level actually load, which runs the callback above. The player is
		// placed at the given x.
		return LoadWithPlayer(level, x);
	}

	// ---- shared pieces ----

	/// An Animation on a new child with the named clips, all one-shot of the given length.
	static Animation Animated(GameObject parent, string name, float length, params string[] clips)
	{
		// Every clip is one-shot and shares the given length. For example, Animated(f,
		// "FurnaceDoorTop", 1f, "open_top_furnace_door", "close_top_furnace_door") adds two
		// 1-second Once clips and makes the open clip the default.
		var animation = Child(parent, name, Vector3.zero).AddComponent<Animation>();
		foreach (string clip in clips)
			animation.AddClip(new AnimationClip(clip, length) { wrapMode = WrapMode.Once }, clip);
		// When no clip names are given, animation.clip is left unset.
		if (clips.Length > 0)
			animation.clip = animation[clips[0]].clip;
		return animation;
	}

	/// An ex2D animation (with its sprite and renderer) on a new child; the first clip is its
	/// default.
	static exSpriteAnimation Sprite(GameObject parent, string name, params exSpriteAnimClip[] clips)
	{
		GameObject g = Child(parent, name, Vector3.zero);
		// Gives the sprite a renderer with an additive particle material.
		g.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Particles/Additive"));
		g.AddComponent<exSprite>();
		var anim = g.AddComponent<exSpriteAnimation>();
		// Nothing plays until the fight's code calls Play. The default clip set below is only
		// recorded.
		anim.playAutomatically = false;
		anim.animations.AddRange(clips);
		// The first clip becomes the default, so Nikolas's sprite defaults to "idle".
		if (clips.Length > 0)
			anim.defaultAnimation = clips[0];
		return anim;
	}

	static ParticleSystem Particles(GameObject parent, string name)
	{
		// Each system neither plays on awake nor loops, and lasts 1 second. It therefore emits
		// only when the fight starts it, and only once per start.
		var particles = Child(parent, name, Vector3.zero).AddComponent<ParticleSystem>();
		particles.playOnAwake = false;
		particles.loop = false;
		particles.duration = 1f;
		return particles;
	}

	static AmbienceTrigger Music(GameObject parent, string name)
	{
		// Every music trigger built here plays the same "Title" ambience at volume 96 as music. It
		// sits 30 units below its parent.
		var trigger = Child(parent, name, new Vector3(0f, -30f, 0f)).AddComponent<AmbienceTrigger>();
		trigger.ambienceName = "Title";
		trigger.volume = 96f;
		trigger.isMusic = true;
		return trigger;
	}

	static Spawner IdleSpawner(GameObject parent, string name)
	{
		// The token is named after the object itself, so each spawner's name differs. No target,
		// unit count or timing is set here.
		GameObject g = Child(parent, name, Vector3.zero);
		g.AddComponent<SpawnerToken>().spawnerName = name;
		return g.AddComponent<Spawner>();
	}

	static bool Defeated(Boss boss)
	{
		// Boss is used as a bitmask. defeated starts at zero, so unless the load callback writes
		// it the answer is false. For example, with saved bits Fernus|Nicolai, asking for Fernus
		// gives a nonzero AND, which is true.
		Boss defeated = 0;
		SavedGame.Load(s => defeated = s.defeatedBosses);
		return (defeated & boss) != 0;
	}

	/// Steps until the condition holds, at most the given frames; whether it came.
	static bool Until(System.Func<bool> condition, int frames)
	{
		// Stops stepping as soon as the condition holds or the budget is spent. With frames 0 it
		// never steps.
		for (int i = 0; i < frames && !condition(); i++)
			Host.Step();
		// Re-evaluates once more, so a condition that became true on the last permitted step still
		// counts as true.
		return condition();
	}

	// ---- Fernus ----

	Fernus fernus;

	/// Fernus at x 12 with his animations; his mouth a kill zone that eats coal and tells him; his
	/// entrance a trigger at x 4; the conveyor floor (a tile a tenth of its length, carried on
	/// a parent); the beam cone template; the camera with its quake; his lights, doors, flames
	/// and damage textures.
	void BuildFernus()
	{
		// The cone template carries a FieldProjection. The test later expects one under
		// fieldSource once the cone is active.
		GameObject cone = Host.BuildPrefab("FernusFieldProjection", g =>
		{
			g.AddComponent<MeshFilter>();
			g.AddComponent<FieldProjection>();
		});
		Camera();

		// Fernus sits at (12, 4) under root, to the right of the entrance at x 4 that the player
		// reaches first.
		GameObject f = Child(root, "Fernus", new Vector3(12f, 4f, 0f));
		f.AddComponent<AudioSourcePool>();
		var animation = f.AddComponent<Animation>();
		// Seven 1-second one-shot clips that his state code plays by name.
		foreach (string clip in new[] { "Sleep5", "Roar5", "Beam", "Chew5", "Headbang6", "End", "Endframe" })
			animation.AddClip(new AnimationClip(clip, 1f) { wrapMode = WrapMode.Once }, clip);
		fernus = f.AddComponent<Fernus>();
		fernus.loadDemoMovieAtEnd = false;
		fernus.fieldProjection = cone.GetComponent<FieldProjection>();
		fernus.fernusCone = Child(f, "Cone", Vector3.zero);
		fernus.fieldSource = Child(f, "FieldSource", new Vector3(-2f, 0f, 0f)).transform;
		// The moving floor is a tile scaled ten times along x under a Conveyor parent at y -0.5.
		// The test measures the tile's local x to see the conveyor run.
		GameObject floorRoot = Child(root, "Conveyor", new Vector3(0f, -0.5f, 0f));
		GameObject floor = Child(floorRoot, "Floor", Vector3.zero);
		floor.transform.localScale = new Vector3(10f, 1f, 1f);
		// A kinematic body, so physics does not push the floor. Fernus is handed the body to move
		// it.
		fernus.floor = floor.AddComponent<Rigidbody>();
		fernus.floor.isKinematic = true;

		// A trigger 3 high at x 4. It is linked both ways: the entrance knows Fernus and Fernus
		// knows the entrance. The first test checks its entered flag.
		var entrance = BoxAt(root, "FernusEntrance", new Vector3(4f, 1f, 0f), new Vector3(1f, 3f, 2f), true).AddComponent<FernusEntrance>();
		entrance.fernus = fernus;
		fernus.fernusEntrance = entrance;

		GameObject mouth = BoxAt(f, "Mouth", new Vector3(10f, 2f, 0f), new Vector3(2f, 2f, 2f), true);
		// The mouth is a kill zone for BasicAttractor objects only, so the player is not eaten by
		// it, while coal carrying BasicAttractor is. Deaths are reported as Eaten.
		var eat = mouth.AddComponent<KillZone>();
		eat.usesAudioSources = false;
		eat.customCauseOfDeath = CauseOfDeath.Eaten;
		eat.triggingTypes.Add("BasicAttractor");
		// With Fernus as a listener, he is told of each kill. That is how eaten coal reaches his
		// count.
		eat.listeners.Add(fernus);
		// FeedCoal waits on this collider's enabled flag as the sign that the mouth is open.
		fernus.mouth = mouth.collider;

		fernus.skygge = Fading(f, "Skygge");
		fernus.light1_1 = Fading(f, "Light1_1"); fernus.light1_2 = Fading(f, "Light1_2");
		fernus.light2_1 = Fading(f, "Light2_1"); fernus.light2_2 = Fading(f, "Light2_2");
		fernus.light3_1 = Fading(f, "Light3_1"); fernus.light3_2 = Fading(f, "Light3_2");
		fernus.light4_1 = Fading(f, "Light4_1"); fernus.light4_2 = Fading(f, "Light4_2");
		fernus.fakeOvenLight1 = Fading(f, "FakeOvenLight1");
		fernus.fakeOvenLight2 = Child(f, "FakeOvenLight2", Vector3.zero);
		GameObject oven = Child(f, "OvenLight", Vector3.zero);
		oven.AddComponent<Light>();
		fernus.ovenLight = oven.AddComponent<DimmableLight>();
		fernus.mouthClosed = Rendered(f, "MouthClosed");
		fernus.mouthOpen = Rendered(f, "MouthOpen");
		fernus.face = Rendered(f, "Face");
		fernus.mouthDead = Child(f, "MouthDead", Vector3.zero);
		fernus.mouthFlames = Child(f, "MouthFlames", Vector3.zero);
		fernus.backFlames = Child(f, "BackFlames", Vector3.zero);
		fernus.leftEye = Child(f, "LeftEye", Vector3.zero);
		fernus.rightEye = Child(f, "RightEye", Vector3.zero);
		fernus.headLightLeft = Child(f, "HeadLightLeft", Vector3.zero);
		fernus.headLightRight = Child(f, "HeadLightRight", Vector3.zero);
		fernus.leftKillField = Child(root, "LeftKillField", Vector3.zero);
		fernus.leftKillField2 = Child(root, "LeftKillField2", Vector3.zero);
		fernus.leftKillField3 = Child(root, "LeftKillField3", Vector3.zero);
		fernus.flameParticles = Child(f, "FlameParticles", Vector3.zero);
		fernus.flameParticlesGround = Child(f, "FlameParticlesGround", Vector3.zero);
		fernus.flameKillzone = Child(f, "FlameKillzone", Vector3.zero);
		fernus.ovenFlame = Child(f, "OvenFlame", Vector3.zero);
		fernus.furnaceDoorTop = Animated(f, "FurnaceDoorTop", 1f, "open_top_furnace_door", "close_top_furnace_door").gameObject;
		fernus.furnaceDoorBottom = Animated(f, "FurnaceDoorBottom", 1f, "open_bottom_furnace_door", "close_bottom_furnace_door").gameObject;
		fernus.rightUpperDoor = Animated(root, "RightUpperDoor", 1f, "Open_Right_gate").gameObject;
		fernus.lava = Child(root, "Lava", Vector3.zero).transform;
		fernus.spawner = IdleSpawner(root, "FernusCoal");
		fernus.fernusStart = Music(root, "FernusStart");
		fernus.ovenSound = f.AddComponent<AudioSource>();
		fernus.mouthSoundSource = f.AddComponent<AudioSource>();
		fernus.bodySoundSource = f.AddComponent<AudioSource>();
		// Four 1×1 textures, one per damage step. The same array object is shared by all three
		// damage slots.
		var damage = new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
		fernus.mouthOpenDamageTextures = fernus.mouthClosedDamageTextures = fernus.faceDamageTextures = damage;
		// One empty exSpriteAnimation array shared by three fields.
		fernus.mouthExplosions = fernus.jawAnimations = fernus.darkJawAnimations = new exSpriteAnimation[0];
		// A single solid head box. The other array slots get empty or single-element arrays.
		fernus.headColliders = new[] { BoxAt(f, "Head", new Vector3(12f, 8f, 0f), Vector3.one, false).GetComponent<BoxCollider>() };
		fernus.headKillZones = new BoxCollider[0];
		fernus.smoke = new[] { Child(f, "Smoke", Vector3.zero) };
		fernus.blackSmoke = new[] { Child(f, "BlackSmoke", Vector3.zero) };
		fernus.chewSmoke = new ParticleSystem[0];
	}

	static Fade Fading(GameObject parent, string name)
	{
		// Returns the Fade added to a newly rendered child.
		return Rendered(parent, name).AddComponent<Fade>();
	}

	static GameObject Rendered(GameObject parent, string name)
	{
		GameObject g = Child(parent, name, Vector3.zero);
		// Each renderer gets its own new transparent-diffuse material.
		g.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse"));
		return g;
	}

	/// The main camera, with the quakes the fights shake it by.
	static void Camera()
	{
		var camera = new GameObject("Main Camera");
		// The MainCamera tag is what Camera.main looks up.
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 2f, -25f);
		camera.AddComponent<Camera>();
		var animation = camera.AddComponent<Animation>();
		// Each quake clip is a 0.5-second one-shot on the camera's Animation.
		foreach (string clip in new[] { "Quake", "QuakeLooping", "QuakeRotationReset", "QuakeExtreme" })
			animation.AddClip(new AnimationClip(clip, 0.5f) { wrapMode = WrapMode.Once }, clip);
		// An ease-in-out curve from (0,0) to (1,1) used for fixed-position transitions.
		camera.AddComponent<CameraController>().fixedPosTransition = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	}

	/// Once his mouth is open, a coal box, as the spawner's would be, put into it: he eats it.
	void FeedCoal()
	{
		// Fails the test if the mouth does not open within 1800 frames.
		Assert.True(Until(() => fernus.mouth.enabled, 1800), "open for coal");
		// The coal uses the texture set stored in the config under this key. The same three
		// materials then go to BasicAttractor.
		BasicAttractorTextureSet textures = TextureConfig.config.database["1x1"];
		var coal = new GameObject("Coal");
		// Placed inside the mouth trigger. With gravity off it stays there and does not fall out
		// before the kill zone reacts.
		coal.transform.position = fernus.mouth.transform.position;
		coal.AddComponent<BoxCollider>();
		coal.AddComponent<Rigidbody>().useGravity = false;
		coal.AddComponent<MeshRenderer>().material = textures.neutral;
		var attractor = coal.AddComponent<Attractor>();
		// Coal starts neutral, unlike the charged boxes in the other tests.
		attractor.charge = Charge.Neutral;
		attractor.strength = 1f;
		coal.AddComponent<AudioSourcePool>();
		coal.AddComponent<ChargeSoundEmitter>();
		var basic = coal.AddComponent<BasicAttractor>();
		basic.neutralMaterial = textures.neutral;
		basic.positiveMaterial = textures.positive;
		basic.negativeMaterial = textures.negative;
		// Three frames allow the trigger contact, the kill and the deferred destroy to take
		// effect.
		Host.Run(3);
		Assert.False(coal, "eaten");
		// After each meal the mouth is closed again, so the next FeedCoal call waits for it to
		// reopen.
		Assert.False(fernus.mouth.enabled);
	}

	[Fact]
	public void EnteringTheFurnaceStartsFernusAndThreeCoalsAPhaseTakeHimThroughHisPhasesToADefeatThatIsSaved()
	{
		Start("FernusFurnace", 0f, BuildFernus);
		// Before the player enters, the conveyor is still.
		Assert.Equal(0f, fernus.currentSpeed.x);

		// Holding D for 60 frames from x 0 walks the player onto the entrance at x 4.
		Hold(KeyCode.D, 60);   // in at the entrance: the floor runs, he roars, then the beam cone comes
		Assert.True(fernus.fernusEntrance.entered);
		Host.Run(60);
		// About a second after entering, the conveyor speed is 0.02233, to four decimals.
		Assert.Equal(0.02233f, fernus.currentSpeed.x, 4);
		float floorX = fernus.floor.transform.localPosition.x;
		// Three frames later the floor tile's local x has changed, so the floor is actually being
		// moved.
		Host.Run(3);
		Assert.NotEqual(floorX, fernus.floor.transform.localPosition.x);
		// Allows up to 480 frames for the roar to finish and the cone to come up.
		Assert.True(Until(() => fernus.fernusCone.activeSelf, 480), "the beam cone");
		Assert.NotNull(fernus.fieldSource.GetComponentInChildren<FieldProjection>());
		Assert.True(fernus.mouth.enabled);

		FeedCoal();
		FeedCoal();
		// Each eaten coal adds one to the count.
		Assert.Equal(2, fernus.coalEaten);
		FeedCoal();            // the third: the first phase's flames, then a faster floor
		// The third coal of a phase resets the count to 0.
		Assert.Equal(0, fernus.coalEaten);
		Assert.True(Until(() => fernus.mouth.enabled, 1800));
		// 70 frames after the mouth reopens, the floor runs at the next phase's speed, 0.0333.
		Host.Run(70);
		Assert.Equal(0.0333f, fernus.currentSpeed.x, 3);
		FeedCoal();
		FeedCoal();
		FeedCoal();            // the second phase's end: faster still
		Assert.True(Until(() => fernus.mouth.enabled, 1800));
		Host.Run(70);
		// After the second phase the asserted speed is 0.0667.
		Assert.Equal(0.0667f, fernus.currentSpeed.x, 3);
		// Two completed phases are not yet a saved defeat.
		Assert.False(Defeated(Boss.Fernus));

		FeedCoal();
		FeedCoal();
		FeedCoal();            // the third phase's end: he dies, the floor stops, the defeat is saved
		// The defeat is written to the save within 900 frames of the ninth coal.
		Assert.True(Until(() => Defeated(Boss.Fernus), 900));
		Assert.True(fernus.mouthDead.activeSelf);
		// The floor's speed is back to zero, the same as before the fight.
		Assert.Equal(0f, fernus.currentSpeed.x, 4);
		Assert.False(fernus.mouth.enabled);
		// The player is still alive at the end of the fight.
		Assert.True(Player.player);
	}

	[Fact]
	public void TheBeamLoopsOfACoalEatenDuringFernussIntroAndOfTheIntroTakeTurns()
	{
		Start("FernusFurnace", 0f, BuildFernus);
		// Here the player enters and a coal is fed before the intro's beam starts.
		Hold(KeyCode.D, 60);   // in: the intro runs, the mouth still open from the scene
		FeedCoal();            // he chews, then starts his beam loop before the intro starts its own
		// 600 frames of waiting while the two beam loops take turns.
		Host.Run(600);         // the intro's loop waits while the other's cone is up
		Assert.True(Until(() => fernus.fernusCone.activeSelf, 600), "the beam cone");
		FeedCoal();
		// The coal eaten during the intro counts toward the phase together with the later one,
		// giving 2.
		Assert.Equal(2, fernus.coalEaten);
	}

	// ---- the Orb ----

	OrbBoss orb;
	/// <summary>
	/// The test waits on each spark's light, in order, as the sign that a cable broke.
	/// </summary>
	OrbSparkController sparks;
	/// <summary>
	/// The blackout renderer's material. The test reads its alpha to see the room go dark.
	/// </summary>
	Material orbBlackout;

	/// The Orb at (0, 7): its body a trigger box on a kinematic rigidbody that its fall spring
	/// frees; the gorb animation on it, whose clips carry the fight's events; its eye with shield,
	/// lids, beams and pupil; four staff recievers around it; its cables, sparks, blackout, floor,
	/// camera rails, music; the sequence that follows its fall, in this scene, and the tower scene
	/// that sequence loads.
	void BuildOrb()
	{
		Camera();
		// A menu prefab loader and an ambience parent are added for the Orb fight. The test then
		// takes the first registered ambience controller.
		new GameObject("Menu").AddComponent<MenuPrefabLoader>();
		new GameObject("Ambience").AddComponent<AmbienceControllerParent>();
		// The tower level that loads after the fall. It holds a Scene object named "007TrialRun"
		// with a rubble child, which the test finds once loading is done.
		Host.RegisterLevel("007TrialRun", () =>
		{
			var tower = new GameObject("007TrialRun");
			tower.AddComponent<Scene>();
			Child(tower, "OrbRubblePersistent", Vector3.zero);
		});

		GameObject black = Rendered(root, "OrbBlackout");
		black.AddComponent<OrbBlackout>();
		orbBlackout = black.renderer.material;
		GameObject sparkObject = Child(root, "Sparks", Vector3.zero);
		sparks = sparkObject.AddComponent<OrbSparkController>();
		// Three sparks, one per cable. Each has its own particle system and light under the Sparks
		// object.
		sparks.sparks = new OrbSparkController.Spark[3];
		for (int i = 0; i < 3; i++)
			sparks.sparks[i] = new OrbSparkController.Spark { particles = Particles(sparkObject, "Spark" + i), light = Child(sparkObject, "Light" + i, Vector3.zero).AddComponent<Light>() };
		GameObject floorObject = Child(root, "OrbFloor", Vector3.zero);
		var floor = floorObject.AddComponent<OrbFloorController>();
		floor.floorAnimation = Animated(floorObject, "FloorAnimation", 1f, "floorReset", "floorOpen");
		// The breaking floor is a single solid 4×0.5 box under the floor controller.
		floor.floorColliders = new Collider[] { BoxAt(floorObject, "BreakingFloor", new Vector3(0f, 2f, 0f), new Vector3(4f, 0.5f, 1f), false).collider };

		// The Orb's box is a trigger, so the player does not stand on it.
		GameObject g = BoxAt(root, "Orb", new Vector3(0f, 7f, 0f), new Vector3(2f, 2f, 1f), true);
		var body = g.AddComponent<Rigidbody>();
		// The body is kinematic until the fall spring, which holds this same body, frees it. The
		// test then sees its y drop by more than 1.
		body.isKinematic = true;
		body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
		g.AddComponent<AudioSourcePool>();
		var gorb = g.AddComponent<Animation>();
		foreach (string clip in new[] { "orbBossReset", "gorbAwaken", "DamageShake", "MegaBeamSpinDown", "LostCable1", "LostCable2" })
			gorb.AddClip(new AnimationClip(clip, 1f) { wrapMode = WrapMode.Once }, clip);
		// Only DamageLoop loops. Every other gorb clip is a 1-second one-shot.
		gorb.AddClip(new AnimationClip("DamageLoop", 1f) { wrapMode = WrapMode.Loop }, "DamageLoop");
		var charge = new AnimationClip("ChargeMegaBeam", 1f) { wrapMode = WrapMode.Once };
		// Unity calls animation events by function name on the animated object's components. Here
		// the body kill zone turns on at 0.2 s and the mega beam fires at 0.5 s.
		charge.AddEvent(new AnimationEvent { functionName = "TurnOnMainBodyKillZone", time = 0.2f });
		charge.AddEvent(new AnimationEvent { functionName = "MegaBeamAttack", time = 0.5f });
		gorb.AddClip(charge, "ChargeMegaBeam");
		// The last cable's 4-second clip drives the fall: the cable breaks mid-clip at 0.2 s, the
		// floor opens at 0.4 s, the fall starts at 0.5 s and ends at 3.6 s.
		var lost = new AnimationClip("LostCable3", 4f) { wrapMode = WrapMode.Once };
		lost.AddEvent(new AnimationEvent { functionName = "CableMidBreak", time = 0.2f });
		lost.AddEvent(new AnimationEvent { functionName = "FloorOpen", time = 0.4f });
		lost.AddEvent(new AnimationEvent { functionName = "StartFallSequence", time = 0.5f });
		lost.AddEvent(new AnimationEvent { functionName = "EndFallSequence", time = 3.6f });
		gorb.AddClip(lost, "LostCable3");
		orb = g.AddComponent<OrbBoss>();
		orb.gorb = gorb;
		// Both values are fixed for these tests.
		orb.eyeChargeMultiplier = 10f;
		orb.lengthOfFallSequence = 3f;

		GameObject music = Child(root, "SecondaryMusic", Vector3.zero);
		orb.secondaryMusicController = music.AddComponent<OrbSecondaryMusicTrigger>();
		orb.secondaryMusicController.secondaryMusic = Music(music, "Track");
		orb.mainRail = Rail("MainRail");
		orb.fallingRail = Rail("FallingRail");

		orb.eyeDiskScleraPieces = new[] { Rendered(g, "Sclera").renderer };
		// No outer shield pieces are built. The eye disk has a single sclera renderer.
		orb.outerLayerPieces = new OrbBoss.ShieldPiece[0];
		orb.scleraOverlayRed = Rendered(g, "ScleraRed").renderer;
		orb.scleraOverlayBlue = Rendered(g, "ScleraBlue").renderer;
		orb.mainBodyChargeOverlay = Rendered(g, "ChargeOverlay").renderer;
		orb.pupilIrisAnchor = Child(g, "IrisAnchor", Vector3.zero).transform;
		GameObject pupil = Child(orb.pupilIrisAnchor.gameObject, "Pupil", Vector3.zero);
		pupil.AddComponent<AudioSourcePool>();
		orb.pupil = pupil.AddComponent<OrbPupil>();
		orb.eyeShield = Animated(g, "EyeShield", 1f, "eyeShieldReset", "eyeShieldOpen", "eyeLidsOpen", "eyeLidsCloseHurt", "eyeLidsClose");
		orb.eyeShieldRoot = Child(g, "ShieldRoot", Vector3.zero).transform;
		orb.eyeShieldOuterRoot = Child(g, "ShieldOuterRoot", Vector3.zero).transform;
		// The eye beam starts with its collider disabled, so it cannot hit anything until the
		// fight turns it on.
		orb.eyeBeam = BoxAt(g, "EyeBeam", new Vector3(0f, 3f, 0f), new Vector3(1f, 6f, 1f), true);
		orb.eyeBeam.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse"));
		orb.eyeBeam.collider.enabled = false;
		orb.eyeBeamAnim = orb.eyeBeam.AddComponent<Animation>();
		// fadeInBeam keeps the default wrap mode, unlike the one-shot clips made by Animated.
		orb.eyeBeamAnim.AddClip(new AnimationClip("fadeInBeam", 0.5f), "fadeInBeam");
		orb.eyeMegaBeam = Animated(g, "MegaBeam", 1f, "MegaBeamReset", "MegaBeam").gameObject;
		orb.sidePushers = Animated(g, "SidePushers", 1f, "SidePushers");
		orb.sidePusherObject = Animated(root, "SidePusherObject", 1f, "SidePushersReset", "SidePushers").gameObject;
		orb.fallEndLightFade = Animated(g, "FallEndLight", 1f, "fade");
		orb.thingsToDeleteAfterFallEnd = new[] { Child(root, "TowerTop", Vector3.zero) };
		orb.electricOrbAnimation = Sprite(g, "Electric", SpriteClip("VoltWalkerBallOrb", 0.5f, WrapMode.Once));
		orb.shakeParticles = Particles(g, "Shake");
		orb.loopingHurtParticles = Particles(g, "Hurt");
		orb.fallingParticles = Particles(g, "Falling");
		orb.chargeSmoke = Particles(g, "ChargeSmoke");
		orb.smokeParticles = Particles(g, "Smoke");
		orb.crashParticlesLeft = Particles(g, "CrashLeft");
		orb.crashParticlesRight = Particles(g, "CrashRight");
		orb.cable1 = Sprite(root, "Cable1", SpriteClip("break", 0.5f, WrapMode.Once));
		orb.cable2 = Sprite(root, "Cable2", SpriteClip("break", 0.5f, WrapMode.Once));
		orb.cable3 = Sprite(root, "Cable3", SpriteClip("break", 0.5f, WrapMode.Once));
		orb.sparkExplosionLeft = Sprite(root, "SparkLeft", SpriteClip("spark", 0.5f, WrapMode.Once));
		orb.sparkExplosionRight = Sprite(root, "SparkRight", SpriteClip("spark", 0.5f, WrapMode.Once));
		orb.sparkExplosionMid = Sprite(root, "SparkMid", SpriteClip("spark", 0.5f, WrapMode.Once));
		orb.dyingExplosion1 = Sprite(root, "Dying1", SpriteClip("explode", 0.5f, WrapMode.Once));
		orb.dyingExplosion2 = Sprite(root, "Dying2", SpriteClip("explode", 0.5f, WrapMode.Once));
		orb.frameRotationSource = g.AddComponent<AudioSource>();
		orb.damagePsshSource = g.AddComponent<AudioSource>();
		orb.beamSoundSource = g.AddComponent<AudioSource>();
		// Four receivers sit 2.5 units left, right, above and below the Orb's centre at (0, 7).
		// The test breaks each one with the staff in this order.
		orb.eyeStaffRecievers = new[]
		{
			Reciever(g, new Vector3(-2.5f, 7f, 0f)), Reciever(g, new Vector3(2.5f, 7f, 0f)),
			Reciever(g, new Vector3(0f, 9.5f, 0f)), Reciever(g, new Vector3(0f, 4.5f, 0f))
		};
		orb.magnetArms = Animated(g, "MagnetArms", 1f, "magnetArmsReset", "magnetArmsAwaken", "magnetArmsShake", "magnetArmsDown", "magnetArmsUp", "magnetArmsFalling");
		orb.floorKillField = Animated(root, "FloorKillField", 1f, "floorKillFieldReset", "floorKillFieldTurnOn", "floorKillFieldTurnOff").gameObject;
		orb.mainBodyKillZone = BoxAt(g, "BodyKillZone", new Vector3(0f, 7f, 0f), new Vector3(3f, 3f, 1f), true).collider;
		// Starts disabled. The ChargeMegaBeam clip's TurnOnMainBodyKillZone event is named for
		// turning it on.
		orb.mainBodyKillZone.enabled = false;
		orb.blackOverlay = Animated(g, "BlackOverlay", 1f, "gorb light fade out", "gorb light fade in");
		orb.chargeBeamAttack = Animated(g, "ChargeBeamAttack", 1f, "charge");
		orb.gorbIdleParent = Animated(g, "GorbIdleParent", 1f, "gorbIdleReset", "gorbIdle").gameObject;
		// gorbIdle is the Animation that Animated put on the idle parent.
		orb.gorbIdle = orb.gorbIdleParent.animation;
		orb.flippableMagnets = new OrbBoss.FlippableAttractor[0];
		orb.lightningOverlayArms = new exSpriteAnimation[0];
		GameObject spring = Child(root, "FallSpring", Vector3.zero);
		// The spring holds the Orb's own body, with its anchor 20 units below the root.
		orb.springConstraint = spring.AddComponent<OrbFallSpring>();
		orb.springConstraint.body = body;
		orb.springConstraint.anchor = Child(root, "FallAnchor", new Vector3(0f, -20f, 0f)).transform;

		GameObject sequence = Child(root, "OlegOrbSequence", Vector3.zero);
		sequence.AddComponent<AudioSourcePool>();
		// The sequence uses the pool on its own object.
		var oleg = sequence.AddComponent<OlegOrbSequence>();
		oleg.audioSources = sequence.GetComponent<AudioSourcePool>();
		oleg.hitBottomParticles = Particles(sequence, "HitBottom");
		oleg.fadeScreen = Rendered(sequence, "FadeScreen").renderer;
		// The fade screen starts as fully transparent black.
		oleg.fadeScreen.material.color = new Color(0f, 0f, 0f, 0f);
		// The player is put here at the end. The test checks x -4 after the defeat.
		oleg.targetPlayerPoint = Child(sequence, "PlayerPoint", new Vector3(-4f, 0.7f, 0f)).transform;
		oleg.rubble = Sprite(sequence, "Rubble", SpriteClip("rubble", 0.5f, WrapMode.Once));
		oleg.smoke = Sprite(sequence, "Smoke", SpriteClip("smoke", 0.5f, WrapMode.Once));
		oleg.fakeFloor = BoxAt(sequence, "FakeFloor", new Vector3(0f, -30f, 0f), Vector3.one, false).collider;
		oleg.playerDeadObject = Child(sequence, "PlayerDead", Vector3.zero).transform;
		oleg.orbSpecificVisuals = Child(sequence, "OrbVisuals", Vector3.zero);
		oleg.lengthOfOlegSequence = 5f;
	}

	CameraRail Rail(string name)
	{
		GameObject rail = Child(root, name, Vector3.zero);
		// Each rail has one 20×10 trigger camera area 4 units above the root.
		BoxAt(rail, "CameraArea", new Vector3(0f, 4f, 0f), new Vector3(20f, 10f, 1f), true).AddComponent<CameraArea>();
		return rail.AddComponent<CameraRail>();
	}

	static OrbStaffReciever Reciever(GameObject orbObject, Vector3 position)
	{
		GameObject g = BoxAt(orbObject, "StaffReciever", position, Vector3.one, true);
		var reciever = g.AddComponent<OrbStaffReciever>();
		// The test reads intact.activeSelf to tell whether a receiver has been broken.
		reciever.intact = Child(g, "Intact", Vector3.zero);
		reciever.explosionParticles = Particles(g, "Explosion");
		return reciever;
	}

	/// A staff's charge hand held at the place for the given frames, then gone.
	static void Staff(Vector3 position, int frames)
	{
		// A positively charged hand held for the given frames.
		GameObject hand = StaffHand(position, Charge.Positive).gameObject;
		Host.Run(frames);
		// Destroy is deferred to the end of the frame. The extra step makes sure the hand is
		// really gone before the next staff hit.
		Object.Destroy(hand);
		Host.Step();
	}

	[Fact]
	public void TheOrbWakesTheStaffBreaksItsShieldAndChargesItsBodyItLosesItsCablesFallsAndItsSequenceSavesAndLoadsTheTower()
	{
		Start("OrbFight", -6f, BuildOrb);
		// The music channel of the ambience controller that this test's level created. Exactly one
		// source plays on it once the Orb wakes.
		AudioSourcePool channel = AmbienceController.controllers[0].GetComponent<AudioSourcePool>();
		// The fight is started directly, not through a trigger.
		orb.StartBossFight();
		Host.Run(90);          // awake: dark around, its music, the eye open
		Assert.True(orbBlackout.color.a > 0.5f);
		Assert.Single(channel.EachPlaying());

		foreach (OrbStaffReciever reciever in orb.eyeStaffRecievers)
			Staff(reciever.transform.position, 60);
		foreach (OrbStaffReciever reciever in orb.eyeStaffRecievers)
			Assert.False(reciever.intact.activeSelf);

		// The mega beam, then its body can be charged: a staff kept on it charges it full three
		// times, a cable lost each time, the sparks where each broke.
		Host.Run(240);
		// A negative hand is kept on the body the whole time. Only a single spark is expected to
		// light at once.
		GameObject hand = StaffHand(orb.transform.position, Charge.Negative).gameObject;
		// Up to 600 frames for the first cable and 900 for each of the next two.
		Assert.True(Until(() => sparks.sparks[0].light.enabled, 600), "first cable");
		Assert.False(sparks.sparks[1].light.enabled);
		Assert.True(Until(() => sparks.sparks[1].light.enabled, 900), "second cable");
		Assert.True(Until(() => sparks.sparks[2].light.enabled, 900), "third cable");
		Object.Destroy(hand);

		// It falls; at the end of the fall the sequence saves the defeat, puts the player down,
		// and loads the tower in place of this scene.
		float top = orb.transform.position.y;
		Host.Run(90);
		// 90 frames after the third cable, the Orb is more than 1 unit below where it hung.
		Assert.True(orb.transform.position.y < top - 1f, "falling");
		// The defeat is saved at the end of the fall sequence, not at its start.
		Assert.False(Defeated(Boss.GuerickesOrb));
		Assert.True(Until(() => Defeated(Boss.GuerickesOrb), 300));
		Assert.Equal(-4f, Player.player.transform.position.x, 1);
		Host.Run(120);
		// UnityEngine.Object's bool conversion is false once the object is destroyed. Here it
		// shows that loading the tower removed this level's root.
		Assert.False(root);
		Assert.NotNull(GameObject.Find("007TrialRun"));
		// After the tower has loaded, no scene is left queued.
		Assert.Null(Scene.preorderedScene);
	}

	// ---- Nikolas ----

	Nikolas nikolas;

	/// Nikolas at x 0 facing right, his body a solid box; the arena around him is his chase
	/// ender (a child area of the compound on his object, for the player), so a player standing
	/// in it ends each chase; his start triggers at x 10 and -10; his gun's shots and the rest of
	/// his arena.
	void BuildNikolas()
	{
		GameObject shot = Host.BuildPrefab("BallLightning", g =>
		{
			// Shots are half-size spheres without gravity, so they fly straight at the bullet's
			// speed of 5.
			g.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
			g.AddComponent<SphereCollider>();
			var body = g.AddComponent<Rigidbody>();
			body.useGravity = false;
			body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
			var bullet = g.AddComponent<TrollBullet>();
			bullet.speed = 5f;
			// Spark and death prefabs are empty objects.
			bullet.sparkPrefab = Host.BuildPrefab("BallSpark", s => { });
			bullet.deathAnim = Host.BuildPrefab("BallDeath", s => { });
		});
		// Empty prefabs. The test finds their instances by Unity's "(Clone)" suffix.
		GameObject chaseMode = Host.BuildPrefab("NikolasChaseMode", g => { });
		GameObject falling = Host.BuildPrefab("NikolasFalling", g => { });

		GameObject n = BoxAt(root, "Nikolas", new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 1f), false);
		n.AddComponent<AudioSourcePool>();
		// The compound area on his object counts only objects of type Player.
		var ender = n.AddComponent<PBTriggerAreaCompound>();
		ender.triggingTypes.Add("Player");
		nikolas = n.AddComponent<Nikolas>();
		nikolas.waitTimeBetweenShots = 2f;
		// Red and blue shots share one bullet prefab.
		nikolas.ballLightning = nikolas.ballLightningBlue = shot.GetComponent<TrollBullet>();
		// The muzzle is 0.6 units in front of him on the side he faces.
		nikolas.ballLightningSpawn = Child(n, "ShotSpawn", new Vector3(0.6f, 0f, 0f)).transform;
		nikolas.chaseModePrefab = chaseMode;
		nikolas.fallingPrefab = falling;
		// The chase mode spawns at x -8, on the far side from the player's entry at x 12.
		nikolas.chaseModeSpawnPoint = Child(root, "ChaseSpawn", new Vector3(-8f, 1f, 0f)).transform;
		nikolas.chaseModeInitialSpawn = Child(root, "ChaseStart", new Vector3(-8f, 1f, 0f)).transform;
		nikolas.killField = BoxAt(n, "KillField", new Vector3(0f, 4f, 0f), Vector3.one, true).GetComponent<BoxCollider>();
		nikolas.chaseEnder = BoxAt(n, "ChaseEnder", new Vector3(0f, 1f, 0f), new Vector3(12f, 3f, 2f), true);
		nikolas.chaseEnder.AddComponent<BasicTriggerArea>();
		nikolas.voltWalkerCleanupZone = BoxAt(root, "Cleanup", new Vector3(0f, 8f, 0f), Vector3.one, true).GetComponent<BoxCollider>();

		// Ten base clips. The loop below adds three red and three blue attack variants, 16 in all,
		// with idle first and so the default.
		var guns = new List<exSpriteAnimClip>
		{
			SpriteClip("idle", 1f, WrapMode.Loop), SpriteClip("stop", 0.5f, WrapMode.Once),
			SpriteClip("GunPickUp", 0.5f, WrapMode.Once), SpriteClip("GunGrab", 0.5f, WrapMode.Once),
			SpriteClip("idleGun", 1f, WrapMode.Loop), SpriteClip("GunTurn", 0.3f, WrapMode.Once),
			SpriteClip("damaged", 0.5f, WrapMode.Once), SpriteClip("GunDrop", 0.5f, WrapMode.Once),
			SpriteClip("Electrocuted", 0.5f, WrapMode.Once), SpriteClip("Hit", 0.5f, WrapMode.Once)
		};
		foreach (string letter in new[] { "A", "B", "C" })
		{
			// Each attack clip lasts 0.8 s and fires its shot event halfway, at 0.4 s.
			guns.Add(SpriteClip("GunAttackRed_" + letter, 0.8f, WrapMode.Once, "FireShotRed", 0.4f));
			guns.Add(SpriteClip("GunAttackBlue_" + letter, 0.8f, WrapMode.Once, "FireShotBlue", 0.4f));
		}
		nikolas.spriteAnim = Sprite(n, "Sprite", guns.ToArray());
		// The link sits on the object that plays the clips carrying the FireShotRed and
		// FireShotBlue events, and its nico field points back at him.
		nikolas.spriteAnim.gameObject.AddComponent<NicoAnimEventLink>().nico = nikolas;
		nikolas.spriteRenderer = nikolas.spriteAnim.renderer;
		nikolas.muzzleFlashBlue = Sprite(n, "FlashBlue", SpriteClip("flash", 0.1f, WrapMode.Once));
		nikolas.muzzleFlashRed = Sprite(n, "FlashRed", SpriteClip("flash", 0.1f, WrapMode.Once));
		nikolas.olegStartAnimator = Sprite(root, "OlegStart",
			SpriteClip("idle_JuryRigging", 1f, WrapMode.Loop), SpriteClip("idle_JuryRigging_Tween", 0.5f, WrapMode.Once));

		nikolas.breakTile = Child(root, "BreakTile", new Vector3(0f, -5f, 0f));
		// The entry door clips last 3 s. The test checks DoorCloseRight after the start and
		// DoorOpenRight after the defeat.
		nikolas.entryDoor = Animated(root, "EntryDoor", 3f, "DoorCloseRight", "DoorReset", "DoorOpenRight");
		nikolas.exitDoor = Animated(root, "ExitDoor", 0.5f, "DoorCloseLeft");
		nikolas.gunLocker = Animated(root, "GunLocker", 0.5f, "open");
		nikolas.gateButtonLeft = Button("GateButtonLeft", -15f);
		nikolas.gateButtonRight = Button("GateButtonRight", 15f);
		nikolas.gateButtonMid = Button("GateButtonMid", 0f);
		// One empty PBTriggerDelay array shared by three fields.
		nikolas.activationEffects = nikolas.hurtEffects = nikolas.deathEffects = new PBTriggerDelay[0];
		nikolas.bossAliveObjects = new[] { Child(root, "Alive", Vector3.zero) };
		nikolas.bossDeadObjects = new[] { Child(root, "Dead", Vector3.zero) };
		nikolas.animationResetObject = Child(root, "AnimationReset", Vector3.zero).AddComponent<PBTrigger>();
		nikolas.protGates = new OlegProtectiveGate[0];
		nikolas.spawners = new[] { IdleSpawner(root, "NicoSpawnerA"), IdleSpawner(root, "NicoSpawnerB") };
		nikolas.bossStartAmbience = Music(root, "BossStart");
		nikolas.bossEndAmbience = Music(root, "BossEnd");

		GameObject spark = Child(root, "SparkLoop", Vector3.zero);
		var loop = spark.AddComponent<OlegSparkLoop>();
		loop.particles = Particles(spark, "Sparks");
		loop.sparkLight = Animated(spark, "SparkLight", 0.5f, "flash");
		nikolas.sparkLoop = loop;
		GameObject warning = Child(root, "WarningLight", Vector3.zero);
		var light = warning.AddComponent<OlegWarningLightController>();
		light.exAnim = Sprite(warning, "Light", SpriteClip("warning_light_idle", 1f, WrapMode.Loop),
			SpriteClip("warning_lightBlue", 1f, WrapMode.Loop), SpriteClip("warning_light", 1f, WrapMode.Loop));
		light.lensFlare = Animated(warning, "LensFlare", 1f, "flare", "warning_light_nikolaiBlue", "warning_light_nikolai");
		light.lensFlare.gameObject.AddComponent<MeshRenderer>();
		nikolas.warningLight = light;
		GameObject stageTwo = Child(root, "StageTwo", Vector3.zero);
		stageTwo.AddComponent<AudioSourcePool>();
		nikolas.stage_two = stageTwo.AddComponent<NicoStageTwo>();
		nikolas.stage_two.killFieldsLeft = new[] { Child(stageTwo, "FieldLeft", Vector3.zero) };
		nikolas.stage_two.killFieldsRight = new[] { Child(stageTwo, "FieldRight", Vector3.zero) };

		// Start triggers at x 10 and x -10, cross-linked and both pointing at him. The player
		// starts at 12 and walks left onto the right one.
		var right = BoxAt(root, "StartRight", new Vector3(10f, 1f, 0f), new Vector3(1f, 3f, 2f), true).AddComponent<NicoStartTrigger>();
		var left = BoxAt(root, "StartLeft", new Vector3(-10f, 1f, 0f), new Vector3(1f, 3f, 2f), true).AddComponent<NicoStartTrigger>();
		right.nico = left.nico = nikolas;
		right.otherTrigger = left;
		left.otherTrigger = right;
	}

	SpringButton Button(string name, float x)
	{
		// Buttons are 1×1 triggers 6 units up, at the x given.
		GameObject g = BoxAt(root, name, new Vector3(x, 6f, 0f), Vector3.one, true);
		g.AddComponent<MeshRenderer>();
		return g.AddComponent<SpringButton>();
	}

	/// Steps until he fires a shot, then sends it straight back at him, as the player's returned
	/// ball would fly; steps until it has hit.
	void ReturnTheNextShot()
	{
		TrollBullet shot = null;
		// Searches each frame for any TrollBullet, for up to 900 frames. The loop test uses
		// Unity's bool conversion, so it ends on the first shot found.
		for (int i = 0; i < 900 && !shot; i++)
		{
			Host.Step();
			shot = Object.FindObjectOfType(typeof(TrollBullet)) as TrollBullet;
		}
		Assert.True(shot, "he fires");
		// Reversing the velocity sends the shot back along the line it came in on, towards his
		// muzzle.
		shot.rigidbody.velocity = -shot.rigidbody.velocity;
		// Up to 60 frames for the shot to hit and destroy itself.
		for (int i = 0; i < 60 && shot; i++)
			Host.Step();
		Assert.False(shot, "it hit him and burst");
	}

	[Fact]
	public void NikolasStartsAtTheTriggerAndReturnedShotsHitHimThroughHisThreeStagesToADefeatThatIsSaved()
	{
		Player player = Start("NikolasArena", 12f, BuildNikolas);
		// Before the trigger he is in stage zero.
		Assert.Equal(Nikolas.Stage.zero, nikolas.stageState);

		// 45 frames of A take the player from x 12 onto the trigger at x 10.
		Hold(KeyCode.A, 45);   // onto the start trigger: the tween, then the chase comes out
		Host.Run(60);
		// The start animator's renderer is off once the tween has played.
		Assert.False(nikolas.olegStartAnimator.renderer.enabled);
		Assert.NotNull(GameObject.Find("NikolasChaseMode(Clone)"));
		Assert.True(nikolas.entryDoor.IsPlaying("DoorCloseRight"));

		Hold(KeyCode.A, 45);   // into the arena: the chase ends, he picks up his gun and shoots red
		// A second 45 frames of A bring the player inside the arena, between x 3 and 6.
		Assert.InRange(player.transform.position.x, 3f, 6f);
		ReturnTheNextShot();
		Assert.Equal(Nikolas.Stage.one, nikolas.stageState);
		// Entering the arena ends the chase, so its clone is gone.
		Assert.Null(GameObject.Find("NikolasChaseMode(Clone)"));

		ReturnTheNextShot();   // after the hurt and another chase, stage two: blue shots
		Assert.Equal(Nikolas.Stage.two, nikolas.stageState);
		// Two hits are not yet a saved defeat.
		Assert.False(Defeated(Boss.Nicolai));

		ReturnTheNextShot();   // stage three's hit: his death, then the defeat
		Assert.Equal(Nikolas.Stage.three, nikolas.stageState);
		// 120 frames for his death to play out and the save to be written.
		Host.Run(120);
		Assert.True(Defeated(Boss.Nicolai));
		// The falling prefab is spawned on defeat, and the entry door reopens.
		Assert.NotNull(GameObject.Find("NikolasFalling(Clone)"));
		Assert.True(nikolas.entryDoor.IsPlaying("DoorOpenRight"));
		Assert.True(Player.player);
	}
}
