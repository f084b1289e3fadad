using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// Issue 18: the last three fights as their scenes hold them: Fernus's furnace, the Orb in its
/// tower, Nikolas in his arena.
public class OrbFernusNikolasTests : World
{
	const string SceneName = "007TrialRun";

	GameObject root;

	public OrbFernusNikolasTests()
	{
		AmbienceController.controllers.Clear();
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
		GameBuilders.BuildPlayerPrefab();
		GameBuilders.BuildPopupPrefab();
		TeslagradInput.ChangeControllerSetTo(ControllerSet.Standard);
		Host.RegisterLevel(level, () =>
		{
			root = new GameObject(level);
			root.AddComponent<Scene>();
			Box("Ground", root, new Vector3(0f, -0.5f, 0f), new Vector3(60f, 1f, 1f), false);
			build();
		});
		Host.LoadLevel(level);
		var player = (Player)Object.Instantiate(GameConfig.config.player, new Vector3(x, 0.7f, 0f), Quaternion.identity);
		Host.Run(30);
		return player;
	}

	// ---- shared pieces ----

	static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = localPosition;
		return child;
	}

	static GameObject Box(string name, GameObject parent, Vector3 position, Vector3 size, bool trigger)
	{
		var box = new GameObject(name);
		box.transform.parent = parent.transform;
		box.transform.position = position;
		var collider = box.AddComponent<BoxCollider>();
		collider.size = size;
		collider.isTrigger = trigger;
		return box;
	}

	/// An Animation on a new child with the named clips, all one-shot of the given length.
	static Animation Animated(GameObject parent, string name, float length, params string[] clips)
	{
		var animation = Child(parent, name, Vector3.zero).AddComponent<Animation>();
		foreach (string clip in clips)
			animation.AddClip(new AnimationClip(clip, length) { wrapMode = WrapMode.Once }, clip);
		if (clips.Length > 0)
			animation.clip = animation[clips[0]].clip;
		return animation;
	}

	static exSpriteAnimClip SpriteClip(string name, float length, WrapMode mode, string evt = null, float at = 0f)
	{
		var clip = new exSpriteAnimClip();
		clip.name = name;
		clip.wrapMode = mode;
		clip.AddFrame(null, 0, length);
		if (evt != null)
			clip.eventInfos.Add(new exSpriteAnimClip.EventInfo { time = at, methodName = evt });
		return clip;
	}

	/// An ex2D animation (with its sprite and renderer) on a new child; the first clip is its
	/// default.
	static exSpriteAnimation Sprite(GameObject parent, string name, params exSpriteAnimClip[] clips)
	{
		GameObject g = Child(parent, name, Vector3.zero);
		g.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Particles/Additive"));
		g.AddComponent<exSprite>();
		var anim = g.AddComponent<exSpriteAnimation>();
		anim.playAutomatically = false;
		anim.animations.AddRange(clips);
		if (clips.Length > 0)
			anim.defaultAnimation = clips[0];
		return anim;
	}

	static ParticleSystem Particles(GameObject parent, string name)
	{
		var particles = Child(parent, name, Vector3.zero).AddComponent<ParticleSystem>();
		particles.playOnAwake = false;
		particles.loop = false;
		particles.duration = 1f;
		return particles;
	}

	static AmbienceTrigger Music(GameObject parent, string name)
	{
		var trigger = Child(parent, name, new Vector3(0f, -30f, 0f)).AddComponent<AmbienceTrigger>();
		trigger.ambienceName = "Title";
		trigger.volume = 96f;
		trigger.isMusic = true;
		return trigger;
	}

	static Spawner IdleSpawner(GameObject parent, string name)
	{
		GameObject g = Child(parent, name, Vector3.zero);
		g.AddComponent<SpawnerToken>().spawnerName = name;
		return g.AddComponent<Spawner>();
	}

	static bool Defeated(Boss boss)
	{
		Boss defeated = 0;
		SavedGame.Load(s => defeated = s.defeatedBosses);
		return (defeated & boss) != 0;
	}

	static void Hold(KeyCode key, int frames)
	{
		Host.Press(key);
		Host.Run(frames);
		Host.Release(key);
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
			g.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
			g.AddComponent<SphereCollider>();
			var body = g.AddComponent<Rigidbody>();
			body.useGravity = false;
			body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
			var bullet = g.AddComponent<TrollBullet>();
			bullet.speed = 5f;
			bullet.sparkPrefab = Host.BuildPrefab("BallSpark", s => { });
			bullet.deathAnim = Host.BuildPrefab("BallDeath", s => { });
		});
		GameObject chaseMode = Host.BuildPrefab("NikolasChaseMode", g => { });
		GameObject falling = Host.BuildPrefab("NikolasFalling", g => { });

		GameObject n = Box("Nikolas", root, new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 1f), false);
		n.AddComponent<AudioSourcePool>();
		var ender = n.AddComponent<PBTriggerAreaCompound>();
		ender.triggingTypes.Add("Player");
		nikolas = n.AddComponent<Nikolas>();
		nikolas.waitTimeBetweenShots = 2f;
		nikolas.ballLightning = nikolas.ballLightningBlue = shot.GetComponent<TrollBullet>();
		nikolas.ballLightningSpawn = Child(n, "ShotSpawn", new Vector3(0.6f, 0f, 0f)).transform;
		nikolas.chaseModePrefab = chaseMode;
		nikolas.fallingPrefab = falling;
		nikolas.chaseModeSpawnPoint = Child(root, "ChaseSpawn", new Vector3(-8f, 1f, 0f)).transform;
		nikolas.chaseModeInitialSpawn = Child(root, "ChaseStart", new Vector3(-8f, 1f, 0f)).transform;
		nikolas.killField = Box("KillField", n, new Vector3(0f, 4f, 0f), Vector3.one, true).GetComponent<BoxCollider>();
		nikolas.chaseEnder = Box("ChaseEnder", n, new Vector3(0f, 1f, 0f), new Vector3(12f, 3f, 2f), true);
		nikolas.chaseEnder.AddComponent<BasicTriggerArea>();
		nikolas.voltWalkerCleanupZone = Box("Cleanup", root, new Vector3(0f, 8f, 0f), Vector3.one, true).GetComponent<BoxCollider>();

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
			guns.Add(SpriteClip("GunAttackRed_" + letter, 0.8f, WrapMode.Once, "FireShotRed", 0.4f));
			guns.Add(SpriteClip("GunAttackBlue_" + letter, 0.8f, WrapMode.Once, "FireShotBlue", 0.4f));
		}
		nikolas.spriteAnim = Sprite(n, "Sprite", guns.ToArray());
		nikolas.spriteAnim.gameObject.AddComponent<NicoAnimEventLink>().nico = nikolas;
		nikolas.spriteRenderer = nikolas.spriteAnim.renderer;
		nikolas.muzzleFlashBlue = Sprite(n, "FlashBlue", SpriteClip("flash", 0.1f, WrapMode.Once));
		nikolas.muzzleFlashRed = Sprite(n, "FlashRed", SpriteClip("flash", 0.1f, WrapMode.Once));
		nikolas.olegStartAnimator = Sprite(root, "OlegStart",
			SpriteClip("idle_JuryRigging", 1f, WrapMode.Loop), SpriteClip("idle_JuryRigging_Tween", 0.5f, WrapMode.Once));

		nikolas.breakTile = Child(root, "BreakTile", new Vector3(0f, -5f, 0f));
		nikolas.entryDoor = Animated(root, "EntryDoor", 3f, "DoorCloseRight", "DoorReset", "DoorOpenRight");
		nikolas.exitDoor = Animated(root, "ExitDoor", 0.5f, "DoorCloseLeft");
		nikolas.gunLocker = Animated(root, "GunLocker", 0.5f, "open");
		nikolas.gateButtonLeft = Button("GateButtonLeft", -15f);
		nikolas.gateButtonRight = Button("GateButtonRight", 15f);
		nikolas.gateButtonMid = Button("GateButtonMid", 0f);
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

		var right = Box("StartRight", root, new Vector3(10f, 1f, 0f), new Vector3(1f, 3f, 2f), true).AddComponent<NicoStartTrigger>();
		var left = Box("StartLeft", root, new Vector3(-10f, 1f, 0f), new Vector3(1f, 3f, 2f), true).AddComponent<NicoStartTrigger>();
		right.nico = left.nico = nikolas;
		right.otherTrigger = left;
		left.otherTrigger = right;
	}

	SpringButton Button(string name, float x)
	{
		GameObject g = Box(name, root, new Vector3(x, 6f, 0f), Vector3.one, true);
		g.AddComponent<MeshRenderer>();
		return g.AddComponent<SpringButton>();
	}

	/// Steps until he fires a shot, then sends it straight back at him, as the player's returned
	/// ball would fly; steps until it has hit.
	void ReturnTheNextShot()
	{
		TrollBullet shot = null;
		for (int i = 0; i < 900 && !shot; i++)
		{
			Host.Step();
			shot = Object.FindObjectOfType(typeof(TrollBullet)) as TrollBullet;
		}
		Assert.True(shot, "he fires");
		shot.rigidbody.velocity = -shot.rigidbody.velocity;
		for (int i = 0; i < 60 && shot; i++)
			Host.Step();
		Assert.False(shot, "it hit him and burst");
	}

	[Fact]
	public void NikolasStartsAtTheTriggerAndReturnedShotsHitHimThroughHisThreeStagesToADefeatThatIsSaved()
	{
		Player player = Start("NikolasArena", 12f, BuildNikolas);
		Assert.Equal(Nikolas.Stage.zero, nikolas.stageState);

		Hold(KeyCode.A, 45);   // onto the start trigger: the tween, then the chase comes out
		Host.Run(60);
		Assert.False(nikolas.olegStartAnimator.renderer.enabled);
		Assert.NotNull(GameObject.Find("NikolasChaseMode(Clone)"));
		Assert.True(nikolas.entryDoor.IsPlaying("DoorCloseRight"));

		Hold(KeyCode.A, 45);   // into the arena: the chase ends, he picks up his gun and shoots red
		Assert.InRange(player.transform.position.x, 3f, 6f);
		ReturnTheNextShot();
		Assert.Equal(Nikolas.Stage.one, nikolas.stageState);
		Assert.Null(GameObject.Find("NikolasChaseMode(Clone)"));

		ReturnTheNextShot();   // after the hurt and another chase, stage two: blue shots
		Assert.Equal(Nikolas.Stage.two, nikolas.stageState);
		Assert.False(Defeated(Boss.Nicolai));

		ReturnTheNextShot();   // stage three's hit: his death, then the defeat
		Assert.Equal(Nikolas.Stage.three, nikolas.stageState);
		Host.Run(120);
		Assert.True(Defeated(Boss.Nicolai));
		Assert.NotNull(GameObject.Find("NikolasFalling(Clone)"));
		Assert.True(nikolas.entryDoor.IsPlaying("DoorOpenRight"));
		Assert.True(Player.player);
	}
}
