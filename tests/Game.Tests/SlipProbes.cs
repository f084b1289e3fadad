using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Temporary: runs of the SLIPS "check" items, written to /tmp/slip-probes.txt.
public class SlipProbes : World
{
	static void Out(string s) { File.AppendAllText("/tmp/slip-probes.txt", s + "\n"); }

	static void Set(object o, string f, object v) { o.GetType().GetField(f, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).SetValue(o, v); }
	static object Get(object o, string f) { return o.GetType().GetField(f, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o); }

	[Fact]
	public void ProbeAmbience()
	{
		AmbienceController.controllers.Clear();
		Host.Build(() => new GameObject("ambience").AddComponent<AmbienceControllerParent>());
		Host.Step();
		Host.Build(() =>
		{
			string[] names = { "Street", "Rain", "Title" };
			for (int i = 0; i < 3; i++)
			{
				var go = new GameObject(names[i]);
				go.transform.position = new Vector3(10f * (i + 1), 0f, 0f);
				var box = go.AddComponent<BoxCollider>();
				box.size = new Vector3(4f, 40f, 4f);
				box.isTrigger = true;
				var t = go.AddComponent<AmbienceTrigger>();
				t.ambienceName = names[i];
				t.controller = AmbienceControllerIndex.A1;
				t.volume = 96f;
				t.fadeInTime = 0.25f;
			}
		});
		GameObject player = Object.Instantiate(GameBuilders.BuildPlayerPrefab(), Vector3.zero, Quaternion.identity) as GameObject;
		player.rigidbody.useGravity = false;
		Host.Step();
		AudioSourcePool channel = AmbienceController.controllers[0].GetComponent<AudioSourcePool>();
		foreach (float x in new[] { 10f, 20f, 30f, 10f })
		{
			player.transform.position = new Vector3(x, 0f, 0f);
			Host.Step();
			Host.Step();
			foreach (var s in (System.Collections.Generic.List<AudioSource>)Get(channel, "madeSources"))
				Out("ambience after x=" + x + ": " + (s.clip ? s.clip.name : "-") + " playing=" + s.isPlaying + " time=" + s.time + " vol=" + s.volume + " id=" + s.GetHashCode());
			Host.Run(40);
			foreach (var s in (System.Collections.Generic.List<AudioSource>)Get(channel, "madeSources"))
				Out("  later: " + (s.clip ? s.clip.name : "-") + " playing=" + s.isPlaying + " time=" + s.time + " vol=" + s.volume + " id=" + s.GetHashCode());
		}
		Out("log: " + string.Join(" | ", Host.log.Where(l => !l.StartsWith("Log"))));
	}

	[Fact]
	public void ProbeKingXCannon()
	{
		GameBuilders.BuildPlayerPrefab();
		KingXCannon cannon = null;
		Player player = null;
		Host.Build(() =>
		{
			var ground = new GameObject("Ground");
			ground.transform.position = new Vector3(0f, -0.5f, 0f);
			ground.AddComponent<BoxCollider>().size = new Vector3(60f, 1f, 2f);
			player = (Player)Object.Instantiate(GameConfig.config.player, new Vector3(0f, 0.7f, 0f), Quaternion.identity);
		});
		Host.Run(30);
		Host.Build(() =>
		{
			GameObject g = new GameObject("XCannon");
			g.transform.position = new Vector3(2f, 6f, 0f);
			g.AddComponent<BeamCannon>().charge = Charge.Negative;
			cannon = g.AddComponent<KingXCannon>();
			cannon.moveSpeed = 6f;
			cannon.isActive = true;
		});
		for (int i = 0; i < 40; i++)
		{
			Host.Step();
			Out("xcannon frame " + i + " cannon.x=" + cannon.transform.position.x + " player.x=" + player.transform.position.x + " beam=" + (cannon.GetComponentInChildren<StaffBeam>() != null));
		}
		TeslagradInput.ChangeControllerSetTo(ControllerSet.Standard);
		Host.Press(KeyCode.D);
		for (int i = 0; i < 40; i++)
		{
			Host.Step();
			Out("xcannon walking " + i + " cannon.x=" + cannon.transform.position.x + " player.x=" + player.transform.position.x + " beam=" + (cannon.GetComponentInChildren<StaffBeam>() != null));
		}
	}

	[Fact]
	public void ProbeParticleEnder()
	{
		GameObject effect = null, target = null;
		Host.Build(() =>
		{
			target = new GameObject("Target");
			effect = new GameObject("Effect");
			effect.AddComponent<ParticleSystem>();
			var ender = effect.AddComponent<ParticleEnder>();
			ender.objectToDestroy = target;
			ender.waitPerCheck = 0.5f;
		});
		effect.GetComponent<ParticleSystem>().Stop();
		for (int i = 0; i < 5; i++)
		{
			Host.Run(20);
			Out("particleender t=" + Time.time + " target=" + (bool)target + " effect=" + (bool)effect + " alive=" + (effect ? effect.GetComponent<ParticleSystem>().IsAlive().ToString() : "-"));
		}
	}

	[Fact]
	public void ProbeGuiButtons()
	{
		Intro.used = true;
		Scene.allScenes.Clear();
		TeslaTowerMap.everShown = false;
		var playerPrefab = GameBuilders.BuildPlayerPrefab();
		GameBuilders.BuildPopupPrefab();
		GameBuilders.BuildDeathScreenPrefab();
		GameBuilders.BuildFadeScreenPrefab();
		MenuBuilder.BuildOrbPopupPrefab();
		LevelBuilders.RegisterLevels(MenuBuilder.BuildMenuPrefab(), playerPrefab);
		Host.LoadLevel(LevelBuilders.Intro);
		Host.Run(90);
		var buttons = new System.Collections.Generic.List<TeslaGUIButton>();
		Host.Build(() =>
		{
			foreach (TeslaGUIButton.Position p in System.Enum.GetValues(typeof(TeslaGUIButton.Position)))
			{
				var g = new GameObject("Layout" + p);
				g.transform.position = new Vector3(0f, 0f, 10f);
				var b = g.AddComponent<TeslaGUIButton>();
				b.noAnimations = true;
				b.autoLayout = true;
				b.layoutPosition = p;
				b.belongsToSet = MenuSet.NoSet;
				buttons.Add(b);
			}
		});
		Host.Run(2);
		Camera cam = TeslaGUIManager.manager.menuCamera;
		Out("menu camera pos=" + cam.transform.position + " rot=" + cam.transform.eulerAngles + " pixelWidth=" + cam.pixelWidth + " ortho=" + cam.orthographic);
		foreach (var b in buttons)
			Out("button " + b.layoutPosition + " world.x=" + b.transform.position.x + " screen=" + cam.WorldToScreenPoint(b.transform.position));
		foreach (var b in Object.FindObjectsOfType(typeof(TeslaGUIButton)).Cast<TeslaGUIButton>().Where(b => b.belongsToSet == MenuSet.MainSet))
			Out("menu button " + b.name + " world=" + b.transform.position + " screen=" + cam.WorldToScreenPoint(b.transform.position));
		Intro.used = false;
	}

	static Animation Anim(string name, params string[] clips)
	{
		var a = new GameObject(name).AddComponent<Animation>();
		foreach (var c in clips) a.AddClip(new AnimationClip(c, c == "eyeLidsCloseHurt" ? 100f : 0.5f), c);
		return a;
	}

	static Renderer Rend(string name)
	{
		var r = new GameObject(name).AddComponent<MeshRenderer>();
		r.material = new Material(Shader.Find("Particles/Additive"));
		return r;
	}

	void OrbRun(float frameTime)
	{
		Host.Reset();
		Host.frameTime = frameTime;
		SoundConfig.config.bosses = new Bosses { orb = new OrbSounds() };
		OrbBoss boss = null;
		Host.Build(() =>
		{
			var cam = new GameObject("Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.AddComponent<Animation>().AddClip(new AnimationClip("Quake", 0.5f), "Quake");
			var g = new GameObject("Orb");
			g.AddComponent<AudioSourcePool>();
			boss = g.AddComponent<OrbBoss>();
			boss.scleraOverlayRed = Rend("red");
			boss.scleraOverlayBlue = Rend("blue");
			boss.mainBodyChargeOverlay = Rend("overlay");
			boss.eyeDiskScleraPieces = new Renderer[0];
			boss.outerLayerPieces = new OrbBoss.ShieldPiece[0];
			boss.chargeSmoke = new GameObject("cs").AddComponent<ParticleSystem>();
			boss.smokeParticles = new GameObject("sp").AddComponent<ParticleSystem>();
			boss.magnetArms = Anim("arms", "magnetArmsReset", "magnetArmsShake");
			boss.eyeShield = Anim("shield", "eyeShieldReset", "eyeLidsCloseHurt");
			boss.gorbIdleParent = Anim("idle", "gorbIdleReset").gameObject;
			boss.blackOverlay = Anim("black", "gorb light fade out");
			boss.gorb = Anim("gorb", "orbBossReset", "DamageShake");
			boss.sidePusherObject = Anim("pushers", "SidePushersReset").gameObject;
			boss.floorKillField = Anim("floor", "floorKillFieldReset").gameObject;
			boss.eyeMegaBeam = Anim("mega", "MegaBeamReset").gameObject;
			boss.cable1 = new GameObject("c1").AddComponent<exSpriteAnimation>();
			boss.cable2 = new GameObject("c2").AddComponent<exSpriteAnimation>();
			boss.cable3 = new GameObject("c3").AddComponent<exSpriteAnimation>();
			boss.eyeShieldRoot = new GameObject("ShieldRoot").transform;
			boss.eyeBeam = new GameObject("beam");
			boss.frameRotationSource = new GameObject("frs").AddComponent<AudioSource>();
			boss.damagePsshSource = new GameObject("dps").AddComponent<AudioSource>();
		});
		Host.Step();
		Set(boss, "bossActive", true);
		for (int hit = 1; hit <= 3; hit++)
		{
			boss.ShieldPieceExploded();
			Out("orb dt=" + frameTime + " hit " + hit + " target=" + Get(boss, "eyeShieldRotTarget"));
			float travelled = 0f, last = boss.eyeShieldRoot.eulerAngles.z;
			int frames = 0;
			while ((bool)Get(boss, "rotateShield") && frames < 2000)
			{
				Host.Step();
				frames++;
				float z = boss.eyeShieldRoot.eulerAngles.z;
				travelled += Mathf.Abs(Mathf.DeltaAngle(last, z));
				last = z;
			}
			Out("orb dt=" + frameTime + " hit " + hit + " stopped after " + frames + " frames at z=" + boss.eyeShieldRoot.eulerAngles.z + " travelled=" + travelled + " rotating=" + Get(boss, "rotateShield"));
		}
		Out("orb log: " + string.Join(" | ", Host.log.Where(l => !l.StartsWith("Log")).Take(5)));
	}

	[Fact]
	public void ProbeOrbShield()
	{
		OrbRun(1f / 60f);
		OrbRun(1f / 30f);
	}
}
