/*
 * Each test builds a small scene through Host.Build, advances it with Host.Step or Host.Run, and
 * then asserts on positions, light intensities, audio sources, child counts or the host log. One
 * step is 1/60 s, as the ambience test's 2f / 60f shows, so step counts in the comments are given
 * in seconds too. PlayerOnGround and WalkTrigger share the level field, so WalkTrigger only works
 * after PlayerOnGround has built a level in the same test. Several tests first write to static
 * state such as SoundConfig.config or AmbienceController.controllers, so that state is theirs when
 * the scene is built.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// Issue 23: the slips of shared/SLIPS.md, each shown by its job (or the rule it breaks) run
/// through the host loop: these failed before the slip was mended.
public class SlipTests : World
{
	/// <summary>
	/// Root set by PlayerOnGround and used by WalkTrigger and the build callbacks as the parent of
	/// their boxes.
	/// </summary>
	GameObject level;

	/// The player from GameConfig's prefab on a ground box at (x, 0.7), settled; build adds the
	/// level's other objects under the level root.
	Player PlayerOnGround(float x, System.Action build = null)
	{
		PlayerPrefab();
		// Assigned only inside the build callback, which has run by the time it is returned.
		Player player = null;
		Host.Build(() =>
		{
			level = new GameObject("Level");
			// A box 60 wide and 1 tall, centred at y -0.5, puts the ground's top at y 0 and spans
			// x -30 to 30.
			BoxAt(level, "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(60f, 1f, 2f), false);
			// Extra objects go in before the player, inside the same build.
			if (build != null) build();
			player = SpawnPlayer(x);
		});
		// Half a second of steps before the player is handed back.
		Host.Run(30);
		return player;
	}

	/// <summary>
	/// Adds a trigger that walks the player right for half a second; grabPlayerOnAwake chooses
	/// whether it takes the player at start or only on contact.
	/// </summary>
	void WalkTrigger(bool grabPlayerOnAwake)
	{
		// The box spans x 9.5 to 10.5, well clear of a player spawned at x 0.
		var trigger = BoxAt(level, "WalkTrigger", new Vector3(10f, 1f, 0f), new Vector3(1f, 2f, 2f), true).AddComponent<PlayerWalkTrigger>();
		trigger.trigger = true;
		trigger.direction = PlayerWalkTrigger.WalkToThe.Right;
		trigger.secondsToWalk = 0.5f;
		trigger.grabPlayerOnAwake = grabPlayerOnAwake;
	}

	[Fact]
	public void AWalkTriggerGrabsThePlayerAtStartOnlyWhenToldTo()
	{
		Player player = PlayerOnGround(0f);
		Host.Build(() => WalkTrigger(false));   // contact only, and far away
		Host.Run(60);
		// After a second the player must still be at x 0, checked to one decimal place.
		Assert.Equal(0f, player.transform.position.x, 1);

		// A second trigger, this one grabbing at start, is added to the same level.
		Host.Build(() => WalkTrigger(true));
		Host.Run(30);   // walked right for its half second
		Assert.InRange(player.transform.position.x, 1f, 3f);
	}

	/// <summary>
	/// Builds a scaled object whose FieldScale holds one swirl with its own new material. It then
	/// calls the material setup by hand, duplicating, rebuilding the ring and swirl caches, then
	/// updating, so the swirl's tiling is already set on return.
	/// </summary>
	static FieldScale SwirlField(Vector3 scale, FieldTiling x, FieldTiling y)
	{
		FieldScale field = null;
		Host.Build(() =>
		{
			var g = new GameObject("Field");
			g.transform.localScale = scale;
			field = g.AddComponent<FieldScale>();
			var swirl = new GameObject("Swirl");
			// Each call makes its own Material, so the two fields in the tiling test start with
			// separate ones.
			swirl.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Particles/Additive"));
			field.swirls = new[] { swirl };
			field.swirlsXTiling = x;
			field.swirlsYTiling = y;
		});
		// What Awake does in the editor (the stand-in is always playing).
		field.DuplicateMaterials();
		field.RebuildRingMaterialCaches();
		field.RebuildSwirlMaterialCaches();
		field.UpdateMaterials();
		return field;
	}

	[Fact]
	public void FieldScaleSwirlXTilingTilesTheTexturesXAndYTilingItsY()
	{
		FieldScale proportional = SwirlField(new Vector3(4f, 2f, 1f), FieldTiling.Proportional, FieldTiling.InverseProportional);
		FieldScale inverse = SwirlField(new Vector3(4f, 2f, 1f), FieldTiling.InverseProportional, FieldTiling.Proportional);
		// With scale (4, 2, 1), proportional X gives 4 and inverse-proportional Y gives 1/2 = 0.5;
		// swapping the two gives 1/4 = 0.25 and 2.
		Assert.Equal(new Vector2(4f, 0.5f), proportional.swirls[0].renderer.sharedMaterial.mainTextureScale);
		Assert.Equal(new Vector2(0.25f, 2f), inverse.swirls[0].renderer.sharedMaterial.mainTextureScale);
	}

	[Fact]
	public void DimmableLightFadesInOverItsDimTime()
	{
		DimmableLight dimmable = null;
		Host.Build(() =>
		{
			var g = new GameObject("Lamp");
			g.AddComponent<Light>();
			dimmable = g.AddComponent<DimmableLight>();
			dimmable.maxIntensity = 2f;
			dimmable.minIntensity = 0f;
			dimmable.dimTime = 1f;
		});
		// One step so the lamp is live before TurnOn.
		Host.Step();

		dimmable.TurnOn();
		Host.Run(30);   // half of its second
		Assert.True(dimmable.light.enabled);
		// Going from 0 to 2 over one second, half a second in should be near 1; the window allows
		// for step timing.
		Assert.InRange(dimmable.light.intensity, 0.8f, 1.2f);
		// 66 steps in all pass the full second, so the intensity must sit at the maximum of 2,
		// checked to three decimals.
		Host.Run(36);
		Assert.Equal(2f, dimmable.light.intensity, 3);
	}

	[Fact]
	public void BasicAttractorRefreshTellsWhetherItAppliedATextureSet()
	{
		BasicAttractor basic = null;
		Host.Build(() =>
		{
			var box = BoxAt(null, "Box", Vector3.zero, Vector3.one, false);
			// Scaling x by 2 makes a 2x1 box, a different shape from the 1x1 material set on it
			// below.
			box.transform.localScale = new Vector3(2f, 1f, 1f);
			box.AddComponent<Rigidbody>().isKinematic = true;
			// Starts on the 1x1 neutral material so Refresh has a different set to apply.
			box.AddComponent<MeshRenderer>().material = TextureConfig.config.database["1x1"].neutral;
			var attractor = box.AddComponent<Attractor>();
			attractor.chargeable = true;
			box.AddComponent<AudioSourcePool>();
			basic = box.AddComponent<BasicAttractor>();
		});
		Host.Step();

		Assert.True(basic.Refresh());    // the 2x1 set replaces the 1x1 one
		Assert.Same(TextureConfig.config.database["2x1"].neutral, basic.neutralMaterial);
		Assert.False(basic.Refresh());   // nothing new to apply
	}

	[Fact]
	public void ResettingTheKingsFightFadesOutTheLargeEnergyAttacksBurst()
	{
		// A 5 s burst with a 0.5 s fade-out, put into the static sound config before the attack is
		// built.
		var burst = new SoundGroupOneFadeAble { sound = new AudioClip("kingFireMainBurst", 5f) };
		burst.config.fadeOutTime = 0.5f;
		SoundConfig.config.bosses = new Bosses { king = new KingSounds { kingFireMainBurst = burst } };
		KingLargeEnergyAttackKZ attack = null;
		Host.Build(() =>
		{
			var g = new GameObject("LargeEnergyAttack");
			g.AddComponent<AudioSourcePool>();
			attack = g.AddComponent<KingLargeEnergyAttackKZ>();
			// An empty collider array, so turning the kill zone on has no colliders to switch.
			attack.killZoneColliders = new Collider[0];
		});
		Host.Step();

		attack.TurnOnKillZone();
		Host.Run(10);
		// Ten steps after the kill zone is on, exactly one source plays the burst.
		Assert.Single(attack.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "kingFireMainBurst");
		attack.ResetFight();
		Host.Run(40);   // past its half-second fade
		// Every AudioSource on the object is checked, not only the burst's.
		Assert.DoesNotContain(attack.GetComponents<AudioSource>(), s => s.isPlaying);
	}

	[Fact]
	public void NikolasShotsFlyLeftAsFastAsTheyFlyRight()
	{
		// Replaces the bosses block with one that holds only a new NikolaiSounds.
		SoundConfig.config.bosses = new Bosses { nikolai = new NikolaiSounds() };
		// The bullet prefab: a sphere collider, a rigidbody without gravity and a TrollBullet.
		GameObject ball = Host.BuildPrefab("BallLightning", g =>
		{
			g.AddComponent<SphereCollider>();
			g.AddComponent<Rigidbody>().useGravity = false;
			g.AddComponent<TrollBullet>();
		});
		Nikolas boss = null;
		Host.Build(() =>
		{
			var g = new GameObject("Nikolas");
			g.transform.localScale = new Vector3(-1f, 1f, 1f);   // facing left
			g.AddComponent<AudioSourcePool>();
			boss = g.AddComponent<Nikolas>();
			boss.ballLightning = ball.GetComponent<TrollBullet>();
			boss.ballLightningSpawn = new GameObject("Spawn").transform;
			boss.muzzleFlashRed = new GameObject("Flash").AddComponent<exSpriteAnimation>();
		});

		// Four shots fired straight after the build, with no step in between.
		for (int i = 0; i < 4; i++)
			boss.NewShot(true);
		TrollBullet[] shots = Object.FindObjectsOfType(typeof(TrollBullet)).Cast<TrollBullet>().ToArray();
		Assert.Equal(4, shots.Length);
		// Facing left, each shot must move at an x speed between -6 and -5.
		Assert.All(shots, s => Assert.InRange(s.rigidbody.velocity.x, -6f, -5f));
	}

	[Fact]
	public void AMonsterNavigatorWithoutABoxStaysInANodeItsUnitSquareOverlaps()
	{
		MonsterNavigationNode node = null;
		MonsterNavigator navigator = null;
		Host.Build(() =>
		{
			node = BoxAt(null, "Node", Vector3.zero, new Vector3(2f, 2f, 2f), true).AddComponent<MonsterNavigationNode>();
			var g = new GameObject("Monster");
			g.transform.position = new Vector3(-1.3f, 0f, 0f);   // its right fifth inside the node
			// The unit square around x -1.3 runs from -1.8 to -0.8; the 2-wide node starts at -1,
			// so 0.2 of that width overlaps it.
			g.AddComponent<SphereCollider>().radius = 0.5f;
			g.AddComponent<Rigidbody>().isKinematic = true;
			navigator = g.AddComponent<MonsterNavigator>();
		});
		Host.Run(30);
		// The node must list this navigator and no other.
		Assert.Equal(new[] { navigator }, node.monsters.ToArray());
	}

	[Fact]
	public void AVoltWalkerWithoutABoxTakesTheUnitSquareAroundItself()
	{
		VoltWalker walker = null;
		Host.BuildPrefab("BoxlessVoltWalker", g => walker = g.AddComponent<VoltWalker>());
		// A prefab with no box gives verts as the corners of a unit square centred on the object:
		// bottom-left, top-left, top-right, bottom-right.
		Assert.Equal(new[] { new Vector2(-0.5f, -0.5f), new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, -0.5f) }, walker.verts);
	}

	[Fact]
	public void SoundLooperLoopsASoundThatPredatorSoundsDeclares()
	{
		// The grue idle group gets a single 2 s clip before the looper is built.
		SoundConfig.config.grue.idle = new SoundGroupMany { sound = new[] { new AudioClip("grue_idle", 2f) } };
		SoundLooper looper = null;
		Host.Build(() =>
		{
			looper = new GameObject("GrueIdle").AddComponent<SoundLooper>();
			looper.register = "grue";
			looper.soundName = "idle";
		});
		// 2.5 s outlasts the 2 s clip, so the loop is checked after one full play.
		Host.Run(150);

		Assert.DoesNotContain(Host.log, l => l.StartsWith("Exception"));
		AudioSource playing = Assert.Single(looper.GetComponents<AudioSource>());
		Assert.True(playing.isPlaying);
		Assert.True(playing.loop);
		Assert.Equal("grue_idle", playing.clip.name);
	}

	[Fact]
	public void PressingAChargeKeyStopsThePlayerWatchingUntilHeIsIdleAgain()
	{
		// A 6x4x2 watch trigger centred 2 above the player spans x -3 to 3 and y 0 to 4, around
		// the spot where the player stands.
		Player player = PlayerOnGround(0f, () =>
			BoxAt(level, "Watch", new Vector3(0f, 2f, 0f), new Vector3(6f, 4f, 2f), true).AddComponent<WatchArea>());
		PlayerInputController input = player.GetComponent<PlayerInputController>();
		Host.Run(60);
		// After a second inside the area, the input controller is watching.
		Assert.True(input.watching);

		Host.Press(KeyCode.RightArrow);   // the positive charge, held
		Host.Run(3);
		// Three steps after the press, watching is off.
		Assert.False(input.watching);
		Host.Run(30);                     // held is idle again: watching after 0.4 s
		Assert.True(input.watching);
		Host.Release(KeyCode.RightArrow);
	}

	[Fact]
	public void GlobalLightFadesOverTheFadeTimeItIsGiven()
	{
		GlobalLight.Unblock();
		// White at intensity 0, given 70 steps to settle before the fade under test.
		GlobalLight.SetValue(Color.white, 0f);
		Host.Run(70);
		Light light = ((GlobalLight)Object.FindObjectOfType(typeof(GlobalLight))).light;
		Assert.Equal(0f, light.intensity);

		GlobalLight.SetValue(Color.white, 1f, 0.1f, false);   // a camera rail's fast fade
		Host.Step();
		// One step of a 0.1 s fade from 0 to 1 is 1/6 of it, about 0.17, inside 0.1 to 0.25.
		Assert.InRange(light.intensity, 0.1f, 0.25f);
		Host.Run(6);
		// Seven steps in all is 7/60 s, past the 0.1 s fade, so the intensity must be exactly 1.
		Assert.Equal(1f, light.intensity);
	}

	/// <summary>
	/// Returns the one playing source in the channel with that clip name; Single throws if there is
	/// none or more than one.
	/// </summary>
	static AudioSource Playing(AudioSourcePool channel, string clip)
	{
		return channel.EachPlaying().Single(s => s.clip.name == clip);
	}

	[Fact]
	public void AnAmbienceResumesWhereItStoppedAndANewOneStartsAtItsBeginning()
	{
		// Emptied first so that controllers[0] below belongs to this test's parent.
		AmbienceController.controllers.Clear();
		Host.Build(() =>
		{
			new GameObject("Ambience").AddComponent<AmbienceControllerParent>();
			string[] names = { "Street", "Rain", "Title" };
			for (int i = 0; i < names.Length; i++)
			{
				// Three areas 4 wide at x 10, 20 and 30, so each move of the player leaves one
				// area and enters the next.
				var trigger = BoxAt(null, names[i], new Vector3(10f * (i + 1), 0f, 0f), new Vector3(4f, 40f, 4f), true).AddComponent<AmbienceTrigger>();
				trigger.ambienceName = names[i];
				trigger.controller = AmbienceControllerIndex.A1;
				trigger.volume = 96f;
				trigger.fadeInTime = 0.25f;
			}
		});
		// Without gravity, the player stays at whatever position the test sets.
		GameObject player = Object.Instantiate(GameBuilders.BuildPlayerPrefab(), Vector3.zero, Quaternion.identity) as GameObject;
		player.rigidbody.useGravity = false;
		Host.Step();
		AudioSourcePool channel = AmbienceController.controllers[0].GetComponent<AudioSourcePool>();

		player.transform.position = new Vector3(10f, 0f, 0f);
		Host.Run(20);
		AudioSource street = Playing(channel, "ambience_Street");
		player.transform.position = new Vector3(20f, 0f, 0f);
		Host.Run(40);                     // the street faded out and paused
		Assert.False(street.isPlaying);
		// The point where the street clip was paused.
		float streetStopped = street.time;
		player.transform.position = new Vector3(30f, 0f, 0f);
		Host.Run(2);
		// The title, never played before, starts from its beginning: under 0.05 s after two steps.
		Assert.InRange(Playing(channel, "ambience_Title").time, 0f, 0.05f);
		Host.Run(40);
		player.transform.position = new Vector3(10f, 0f, 0f);
		Host.Run(2);
		// Two steps after returning, the street's time is the paused point plus 2/60 s, to two
		// decimals.
		Assert.Equal(streetStopped + 2f / 60f, Playing(channel, "ambience_Street").time, 2);
	}

	[Fact]
	public void ASpawnerStartedTwiceStillStopsSpawning()
	{
		GameObject crate = Host.BuildPrefab("Crate", g =>
		{
			g.AddComponent<BoxCollider>();
			g.AddComponent<Rigidbody>().isKinematic = true;
		});
		Spawner spawner = null;
		Host.Build(() =>
		{
			// Outside a scene: its OnEnable and its Start both start it.
			var g = new GameObject("CrateSpawner");
			g.AddComponent<SpawnerToken>().spawnerName = "SlipTestsCrates";
			spawner = g.AddComponent<SpawnerOnAwake>();
			spawner.target = crate;
			spawner.units = 1;
			spawner.waitSeconds = 0.5f;
			spawner.liveSeconds = 0f;
		});
		// Two seconds is four times the 0.5 s wait, so spawning again would show up as more
		// children.
		Host.Run(120);
		Assert.Equal(1, spawner.transform.childCount);   // its one unit, spawned once
		Host.Run(120);
		// Two more seconds, and there is still one child.
		Assert.Equal(1, spawner.transform.childCount);
	}

	[Fact]
	public void GUIAnimateMadeLateInTheGamePlaysItsClipOverTheClipsLength()
	{
		Host.Run(120);   // two seconds into the game, a menu is built and flips in
		GUIAnimate gui = null;
		Host.Build(() =>
		{
			var g = new GameObject("MenuButton");
			gui = g.AddComponent<GUIAnimate>();
			// A 0.5 s clip, added under the name it is played by.
			g.animation.AddClip(new AnimationClip("FlipIn", 0.5f), "FlipIn");
		});
		gui.PlayAnimation("FlipIn");
		Host.Step();
		Assert.True(gui.isPlaying);
		// One 1/60 s step into a 0.5 s clip is 1/30 of it, so the clip is timed from the
		// PlayAnimation call and not from the start of the game.
		Assert.Equal(1f / 30f, gui.animation["FlipIn"].normalizedTime, 3);
	}
}
