using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// Issue 16: the King's fight as the scene holds it: the manager's box, the blackout, the music
/// trigger, the King with his animated body, his box detectors and his crown, the X cannon.
public class KingTests : World
{
	const string SceneName = "007TrialRun";

	GameObject root;
	King king;
	Animation body;
	Material blackout;
	GameObject crown;
	StageProbe probe;

	/// Hears what the manager broadcasts to the fight's elements.
	class StageProbe : KingBossElement
	{
		public List<string> heard = new List<string>();
		public override void StartStageTwo () { heard.Add("StageTwo"); }
		public override void StartStageThree () { heard.Add("StageThree"); }
		public override void KingDead () { heard.Add("KingDead"); }
	}

	public KingTests()
	{
		AmbienceController.controllers.Clear();
		SoundConfig.config.bosses = new Bosses { king = new KingSounds() };
	}

	/// The arena: ground, the ambience channels, the manager's box at x -6.5 with its music
	/// trigger, the blackout, the King at x 4 facing left (front box at 3, back box at 5), his
	/// crown's halves hidden on the ground at x 0 and 1, what build adds to the fight's elements;
	/// then the player at x, settled.
	Player Start(float x, System.Action<List<KingBossElement>> build = null)
	{
		GameBuilders.BuildPlayerPrefab();
		GameBuilders.BuildPopupPrefab();
		TeslagradInput.ChangeControllerSetTo(ControllerSet.Standard);
		Host.RegisterLevel(SceneName, () =>
		{
			root = LevelRoot(SceneName, 40f);
			new GameObject("Ambience").AddComponent<AmbienceControllerParent>();

			GameObject music = BoxAt(root, "Music", new Vector3(0f, -20f, 0f), Vector3.one, true);
			var trigger = music.AddComponent<AmbienceTrigger>();
			trigger.ambienceName = "Title";
			trigger.controller = AmbienceControllerIndex.A1;
			trigger.volume = 96f;
			trigger.isMusic = true;

			GameObject black = BoxAt(root, "Blackout", new Vector3(0f, 5f, 1f), Vector3.one, true);
			black.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse")) { color = Color.black };
			var fade = black.AddComponent<KingBossBlackout>();
			fade.fadeInSeconds = 1f;
			fade.fadeOutSeconds = 1f;

			var elements = new List<KingBossElement> { fade };
			BuildKing(elements);
			probe = new GameObject("Probe").AddComponent<StageProbe>();
			elements.Add(probe);
			if (build != null) build(elements);

			GameObject box = BoxAt(root, "FightBox", new Vector3(-6.5f, 1f, 0f), new Vector3(1f, 4f, 2f), true);
			var manager = box.AddComponent<KingBossFightManager>();
			manager.musicTrigger = trigger;
			manager.musicStoppers = new AmbienceTrigger[0];
			manager.bossFightElements = elements.ToArray();
			blackout = black.renderer.material;
		});
		return LoadWithPlayer(SceneName, x);
	}

	void BuildKing(List<KingBossElement> elements)
	{
		GameObject g = ChildAt(root, "King", new Vector3(4f, 1.5f, 0f));
		g.AddComponent<AudioSourcePool>();
		king = g.AddComponent<King>();

		GameObject graphics = Child(g, "Body", Vector3.zero);
		body = graphics.AddComponent<Animation>();
		Clip("Idle", 1f, WrapMode.Loop);
		Clip("EnergyAttack", 1f, WrapMode.Once);
		Clip("RunAttack", 1f, WrapMode.Once);
		Clip("BubbleSpawn", 0.5f, WrapMode.Once);
		Clip("BubbleHold", 1f, WrapMode.Loop);
		Clip("BubbleSwordSlash", 1f, WrapMode.Once);
		Clip("LargeEnergyAttack", 1f, WrapMode.Once);
		Clip("Hurt", 0.5f, WrapMode.Once);
		Clip("Death", 1f, WrapMode.Once, "CrownOnGround", 0.8f);
		Clip("Dead", 1f, WrapMode.Loop);
		graphics.AddComponent<KingAnimationLink>().king = king;
		king.anim = body;

		king.deflector = Child(g, "Deflector", Vector3.zero).transform;
		GameObject effect = Child(g, "DeflectEffect", Vector3.zero);
		effect.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Particles/Additive"));
		king.deflectEffect = effect.renderer;
		GameObject sword = BoxAt(g, "Sword", g.transform.position + new Vector3(-1.5f, 0f, 0f), Vector3.one, true);
		king.swordKillZone = sword.collider;

		elements.Add(king);
		elements.Add(Detector(g, "FrontBox", -1f, false));
		elements.Add(Detector(g, "BackBox", 1f, true));

		crown = ChildAt(root, "Crown", new Vector3(0.5f, 0.5f, 0f));
		Transform left = CrownHalf("Left", -0.5f), right = CrownHalf("Right", 0.5f);
		left.GetComponent<CrownObject>().otherCrownObject = right;
		right.GetComponent<CrownObject>().otherCrownObject = left;
		king.crown = crown;
	}

	/// A half under the crown, its pick-up box below it (the crown is the box's grandparent).
	Transform CrownHalf(string name, float x)
	{
		GameObject half = Child(crown, name, new Vector3(x, 0f, 0f));
		GameObject pickup = BoxAt(half, name + "Pickup", half.transform.position, new Vector3(0.5f, 0.5f, 1f), true);
		pickup.AddComponent<CrownObject>();
		return pickup.transform;
	}

	KingBoxDetector Detector(GameObject kingObject, string name, float localX, bool isBackBox)
	{
		GameObject box = BoxAt(kingObject, name, kingObject.transform.position + new Vector3(localX, 0f, 0f), new Vector3(1f, 2f, 2f), true);
		var detector = box.AddComponent<KingBoxDetector>();
		detector.king = king;
		detector.isBackBox = isBackBox;
		return detector;
	}

	void Clip(string name, float length, WrapMode mode, string evt = null, float at = 0f)
	{
		var clip = new AnimationClip(name, length);
		clip.wrapMode = mode;
		if (evt != null)
			clip.AddEvent(new AnimationEvent { functionName = evt, time = at });
		body.AddClip(clip, name);
	}

	/// The large energy attack: its controller with the three emitters, the middle one carrying
	/// the kill zone whose "GEmitterUp" clip charges, then turns the zone and its burst on.
	KingLargeEnergyAttackKZ LargeEnergyAttack(List<KingBossElement> elements)
	{
		GameObject g = new GameObject("LargeEnergyAttack");
		g.transform.parent = root.transform;
		var controller = g.AddComponent<KingLargeEnergyAttackController>();
		controller.king = king;
		controller.firstWaveDelay = controller.firstWaveDuration = 1f;
		controller.secondWaveDelay = controller.secondWaveDuration = 1f;
		controller.leftEmitter = Emitter(g, "Left");
		controller.rightEmitter = Emitter(g, "Right");
		controller.midEmitter = Emitter(g, "Mid");
		controller.animationsFirstWave = new exSpriteAnimation[0];
		controller.animationsSecondWave = new exSpriteAnimation[0];
		GameObject zone = BoxAt(g, "KillZone", new Vector3(0f, 0.5f, 0f), new Vector3(20f, 1f, 1f), true);
		zone.collider.enabled = false;
		controller.allKillzones = new[] { zone.collider };

		GameObject mid = controller.midEmitter.gameObject;
		mid.AddComponent<AudioSourcePool>();
		var kz = mid.AddComponent<KingLargeEnergyAttackKZ>();
		kz.killZoneColliders = new[] { zone.collider };
		AnimationClip up = controller.midEmitter["GEmitterUp"].clip;
		up.AddEvent(new AnimationEvent { functionName = "ChargeSound", time = 0.1f });
		up.AddEvent(new AnimationEvent { functionName = "TurnOnKillZone", time = 0.5f });
		elements.Add(controller);
		elements.Add(kz);
		return kz;
	}

	static Animation Emitter(GameObject parent, string name)
	{
		var emitter = Child(parent, name + "Emitter", Vector3.zero).AddComponent<Animation>();
		foreach (string clip in new[] { "GEmitterReset", "GEmitterUp", "GEmitterDown", "GEmitterLeftLevel2", "GEmitterRightLevel2", "GEmitterLeftDown", "GEmitterRightDown" })
			emitter.AddClip(new AnimationClip(clip, 1f) { wrapMode = WrapMode.Once }, clip);
		return emitter;
	}

	/// Walks the player into the manager's box: the fight starts.
	void EnterTheBox()
	{
		Hold(KeyCode.D, 30);
	}

	/// A staff in his back box for a few frames, taken away again; then the hurt clip plays out.
	void HitInTheBack()
	{
		StaffChargeHand staff = StaffHand(new Vector3(5f, 1.5f, 0f), Charge.Negative);
		Host.Run(3);
		Object.Destroy(staff.gameObject);
		Host.Run(40);
	}

	[Fact]
	public void EnteringTheBoxStartsTheFightTheFrontBoxDeflectsTheStaffAndBackHitsCostLivesThroughTheStages()
	{
		Start(-8f);
		AudioSourcePool channel = AmbienceController.controllers[0].GetComponent<AudioSourcePool>();
		Assert.Empty(channel.EachPlaying());
		Assert.Equal(0f, blackout.color.a);

		EnterTheBox();
		Assert.InRange(blackout.color.a, 0.2f, 0.8f);   // fading in over a second
		AudioSource music = Assert.Single(channel.EachPlaying());
		Assert.Equal("ambience_Title", music.clip.name);
		Host.Run(60);
		Assert.True(blackout.color.a >= 1f);

		// The front box: the effect shows at the staff's tip in its charge's colour, follows it,
		// and goes when the staff does; the King loses nothing.
		StaffChargeHand staff = StaffHand(new Vector3(3f, 1.5f, 0f), Charge.Positive);
		Host.Run(2);
		Assert.True(king.deflectEffect.gameObject.activeSelf);
		Assert.Equal(ColorConfig.config.positiveColor, king.deflectEffect.material.GetColor("_TintColor"));
		staff.transform.position = new Vector3(3.2f, 2f, 0f);
		Host.Run(2);
		Assert.Equal(new Vector3(3.2f, 2f, 0f), king.deflectEffect.transform.position);
		Object.Destroy(staff.gameObject);
		Host.Run(2);
		Assert.False(king.deflectEffect.gameObject.activeSelf);
		Assert.Equal(3, king.livesLeft);

		// The back box: one life a hit, however long the pulsing staff stays; stage two, then three.
		HitInTheBack();
		Assert.Equal(2, king.livesLeft);
		Assert.Equal(new[] { "StageTwo" }, probe.heard);
		HitInTheBack();
		Assert.Equal(1, king.livesLeft);
		Assert.Equal(new[] { "StageTwo", "StageThree" }, probe.heard);
		Assert.False(crown.activeSelf);
	}

	[Fact]
	public void AtNoLivesTheKingDiesTheCrownDropsThePlayerPicksItUpAndASceneExitResetsTheFight()
	{
		Player player = Start(-8f);
		EnterTheBox();
		HitInTheBack();
		HitInTheBack();
		HitInTheBack();
		Assert.Equal(0, king.livesLeft);
		Assert.Contains("KingDead", probe.heard);
		Assert.True(body.IsPlaying("Death"));
		Host.Run(20);   // the death clip's event puts the crown down; the blackout fades out
		Assert.True(crown.activeSelf);
		Assert.True(blackout.color.a < 1f);
		Boss defeated = 0;
		SavedGame.Load(s => defeated = s.defeatedBosses);
		Assert.Equal(Boss.King, defeated & Boss.King);

		// Walking right into the left half, facing the right one, picks the whole crown up.
		player.transform.position = new Vector3(-2f, 0.7f, 0f);
		Host.Run(2);
		Hold(KeyCode.D, 40);
		Assert.Same(player.transform, crown.transform.parent);
		Assert.True(player.GetComponent<PlayerInputController>().carryingCrown);

		// Leaving the scene resets the fight: full lives, no blackout; the crown stays with the
		// player.
		root.GetComponent<Scene>().TurnOn();
		root.GetComponent<Scene>().TurnOff(false);
		Host.Step();
		Assert.Equal(3, king.livesLeft);
		Assert.Equal(0f, blackout.color.a);
		Assert.True(body.IsPlaying("Idle"));
		Assert.True(crown.activeSelf);
		Assert.Same(player.transform, crown.transform.parent);
	}

	[Fact]
	public void ASceneExitDuringTheLargeEnergyAttackTurnsItsKillZoneOffAndFadesItsBurstOut()
	{
		var burst = new SoundGroupOneFadeAble { sound = new AudioClip("kingFireMainBurst", 10f) };
		burst.config.fadeOutTime = 0.5f;
		SoundConfig.config.bosses.king.kingFireMainBurst = burst;
		KingLargeEnergyAttackKZ kz = null;
		Start(-8f, elements => kz = LargeEnergyAttack(elements));
		EnterTheBox();
		// Energy wave, sword run, then the bubble: he holds it until a back hit breaks it off;
		// after the hurt clip and a pause, the large energy attack.
		Host.Run(420);
		Assert.True(body.IsPlaying("BubbleHold"));
		HitInTheBack();
		Host.Run(90);
		Assert.True(body.IsPlaying("LargeEnergyAttack"));
		Host.Run(30);
		Assert.True(kz.killZoneColliders[0].enabled);
		AudioSource sounding = Assert.Single(kz.GetComponent<AudioSourcePool>().EachPlaying());
		Assert.Equal("kingFireMainBurst", sounding.clip.name);

		root.GetComponent<Scene>().TurnOn();
		root.GetComponent<Scene>().TurnOff(false);
		Host.Run(60);
		Assert.False(kz.killZoneColliders[0].enabled);
		Assert.Empty(kz.GetComponent<AudioSourcePool>().EachPlaying());
	}

	[Fact]
	public void TheXCannonFollowsThePlayersXAndFiresWhenOverIt()
	{
		KingXCannon cannon = null;
		Player player = Start(-4f, elements =>
		{
			GameObject g = ChildAt(root, "XCannon", new Vector3(6f, 6f, 0f));
			g.AddComponent<BeamCannon>().charge = Charge.Negative;
			cannon = g.AddComponent<KingXCannon>();
			cannon.moveSpeed = 6f;
			cannon.isActive = true;
		});
		// Settling took half a second: at 6 units a second the cannon came 3 of its 10 units, not firing.
		Assert.Equal(3f, cannon.transform.position.x, 1);
		Assert.Null(cannon.GetComponentInChildren<StaffBeam>());
		Host.Run(72);   // over the player: the beam goes down
		Assert.Equal(player.transform.position.x, cannon.transform.position.x, 3);
		Assert.NotNull(cannon.GetComponentInChildren<StaffBeam>());
		StaffChargeHand hand = cannon.GetComponentInChildren<StaffChargeHand>();
		Assert.Equal(Charge.Negative, hand.charge);
		// The hand stays where the beam ends, on what is under the player's x.
		float low = hand.transform.position.y, high = low;
		for (int i = 0; i < 12; i++)
		{
			Host.Step();
			low = Mathf.Min(low, hand.transform.position.y);
			high = Mathf.Max(high, hand.transform.position.y);
		}
		Assert.Equal(player.transform.position.x, hand.transform.position.x, 3);
		Assert.InRange(low, -0.01f, 1.41f);
		Assert.Equal(low, high, 3);
		Host.Run(18);   // the shot lasts its half second
		Assert.Null(cannon.GetComponentInChildren<StaffBeam>());
		Assert.Null(cannon.GetComponentInChildren<StaffChargeHand>());
	}

	[Fact]
	public void AnEnergyWaveReachingTheLimitBeforeItsStartClipEndsPlaysItsEndAndGoes()
	{
		KingEnergyAttack wave = null;
		Start(-8f, elements =>
		{
			BoxAt(root, "Limit", new Vector3(-2f, 1f, 0f), new Vector3(1f, 4f, 2f), true).AddComponent<KingEnergyAttackLimit>();
			GameObject g = BoxAt(root, "EnergyWave", new Vector3(0f, 1f, 0f), Vector3.one, true);
			g.AddComponent<Rigidbody>().isKinematic = true;
			g.AddComponent<AudioSourcePool>();
			var sprite = g.AddComponent<exSpriteAnimation>();
			sprite.playAutomatically = false;
			sprite.animations.Add(SpriteClip("KingLargeEnergyStart", 1f, WrapMode.Once));
			sprite.animations.Add(SpriteClip("KingLargeEnergyLoop", 1f, WrapMode.Loop));
			sprite.animations.Add(SpriteClip("KingLargeEnergyEnd", 1f, WrapMode.Once));
			wave = g.AddComponent<KingEnergyAttack>();
			wave.sprite = sprite;
			wave.moveSpeed = 10f;
			wave.stopTarget = ChildAt(root, "ArenaLeft", new Vector3(-30f, 1f, 0f)).transform;
		});
		// At 10 a second it met the limit within its start clip's second: its end clip plays out,
		// then it goes.
		Assert.True(wave.sprite.IsPlaying("KingLargeEnergyEnd"));
		Host.Run(20);
		Assert.True(wave.sprite.IsPlaying("KingLargeEnergyEnd"));
		Host.Run(30);
		Assert.False(wave);
	}
}
