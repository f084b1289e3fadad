using UnityEngine;
using Xunit;

/// Issue 17: the caged bird's fight as its scene holds it: the start trigger, the lid, the bird
/// with its animated body, wings and heart, its egg, a wall only an egg breaks, the gates.
public class PharadeusTests : World
{
	const string SceneName = "007TrialRun";

	GameObject root;
	Pharadeus bird;
	Animation body;
	Animation entryGate;
	GameObject lid;
	PharadeusDestructibleFromEgg wall;
	GameObject heart;

	public PharadeusTests()
	{
		SoundConfig.config.bosses = new Bosses { faradeus = new FaradeusSounds() };
		SoundConfig.config.egg = new FaradeusEggSounds();
	}

	/// The scene: ground; the bird at x 0 with its heart low at (0, 1.5) and its egg spawn at
	/// (-1, 1); the egg wall at x 2.5; the start trigger at x 8 and the lid's trigger at x 10;
	/// the gates out at x -12 and 12. Then the player at x 13, settled.
	Player Start()
	{
		GameBuilders.BuildPlayerPrefab();
		GameBuilders.BuildPopupPrefab();
		GameObject egg = EggPrefab();
		TeslagradInput.ChangeControllerSetTo(ControllerSet.Standard);
		Host.RegisterLevel(SceneName, () =>
		{
			root = LevelRoot(SceneName, 40f);
			entryGate = Gate("EntryGate", -12f, "PharadeusEntryOpen", "PharadeusEntryClose");
			Animation exitGate = Gate("ExitGate", 12f, "PharadeusExitGateOpen", "PharadeusExitGateClose");
			BuildBird(egg.GetComponent<PharadeusEgg>());
			bird.entryGate = entryGate;
			bird.exitGate = exitGate;

			lid = BoxAt(root, "CloseLid", new Vector3(10f, 1f, 0f), new Vector3(1f, 4f, 2f), true);
			var close = lid.AddComponent<PharadeusCloseLid>();
			close.entryGate = entryGate.gameObject;
			close.exitGate = exitGate.gameObject;
			BoxAt(root, "StartPharadeus", new Vector3(8f, 1f, 0f), new Vector3(1f, 4f, 2f), true)
				.AddComponent<StartPharadeus>().boss = bird;

			GameObject w = BoxAt(root, "EggWall", new Vector3(2.5f, 2f, 0f), new Vector3(1f, 4f, 1f), false);
			wall = w.AddComponent<PharadeusDestructibleFromEgg>();
			wall.debrisPieces = new[] { Debris(w, 1f), Debris(w, 3f) };
		});
		Host.LoadLevel(SceneName);
		// Start and lid triggers are armed again by a scene exit (their flags outlive a world).
		root.GetComponent<Scene>().TurnOn();
		root.GetComponent<Scene>().TurnOff(false);
		var player = SpawnPlayer(13f);
		Host.Run(30);
		return player;
	}

	void BuildBird(PharadeusEgg eggPrefab)
	{
		GameObject g = ChildAt(root, "Pharadeus", new Vector3(0f, 4f, 0f));
		g.AddComponent<AudioSourcePool>();
		bird = g.AddComponent<Pharadeus>();

		GameObject main = Child(g, "MainBody", Vector3.zero);
		body = main.AddComponent<Animation>();
		AddClip(body, "PreAwake", 1f, WrapMode.Loop);
		AddClip(body, "Awake", 1f, WrapMode.Once);
		AddClip(body, "Idle", 1f, WrapMode.Loop);
		AddClip(body, "Layegg", 1f, WrapMode.Once, "SpawnEgg", 0.5f);
		AddClip(body, "Lightningstrike", 1f, WrapMode.Once);
		AddClip(body, "Attack_Crashland", 1f, WrapMode.Once);
		AddClip(body, "Beam", 1f, WrapMode.Once);
		AddClip(body, "Pain", 0.5f, WrapMode.Once);
		AddClip(body, "Death", 1f, WrapMode.Once);
		AddClip(body, "PostDeath", 1f, WrapMode.Loop);
		main.AddComponent<PharadeusMainBodyScriptLink>().bird = bird;
		bird.mainBody = body;

		GameObject wingObject = Child(g, "Wings", Vector3.zero);
		var wings = wingObject.AddComponent<PharadeusWingController>();
		wings.wingFrontFRight = Wing(wingObject, "Front");
		wings.wingBackFRight = Wing(wingObject, "Back");
		wings.wingFrontFLeft = Wing(wingObject, "Front");
		wings.wingBackFLeft = Wing(wingObject, "Back");
		wings.clawKillLeft = Child(wingObject, "ClawLeft", Vector3.zero);
		wings.clawKillRight = Child(wingObject, "ClawRight", Vector3.zero);
		bird.wings = wings;

		heart = BoxAt(g, "Heart", new Vector3(0f, 1.5f, 0f), Vector3.one, true);
		heart.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse"));
		bird.heartGlow = new[] { heart.AddComponent<PharadeusPingPongFade>() };
		heart.AddComponent<PharadeusHeart>().boss = bird;

		bird.lightning = Child(g, "Lightning", Vector3.zero);
		bird.eggPrefab = eggPrefab;
		bird.eggSpawn = Child(g, "EggSpawn", new Vector3(-1f, -3f, 0f)).transform;
	}

	/// The egg: body and rigidbody, its animated shell, the blast zone (off until it explodes;
	/// it breaks egg walls), the blast's sprite and particles.
	static GameObject EggPrefab()
	{
		return Host.BuildPrefab("PharadeusEgg", g =>
		{
			g.AddComponent<SphereCollider>().radius = 0.4f;
			g.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
			g.AddComponent<AudioSourcePool>();
			var egg = g.AddComponent<PharadeusEgg>();
			egg.mainEggBody = Child(g, "Shell", Vector3.zero);
			egg.mainEggAnimation = egg.mainEggBody.AddComponent<Animation>();
			AddClip(egg.mainEggAnimation, "Open", 0.5f, WrapMode.Once);
			AddClip(egg.mainEggAnimation, "RunCycle", 0.5f, WrapMode.Loop);
			AddClip(egg.mainEggAnimation, "Explode", 1.3f, WrapMode.Once);

			egg.explodeZone = Child(g, "ExplodeZone", Vector3.zero);
			var zone = egg.explodeZone.AddComponent<SphereCollider>();
			zone.isTrigger = true;
			zone.enabled = false;
			var kill = egg.explodeZone.AddComponent<KillZone>();
			kill.usesAudioSources = false;
			kill.triggingTypes.Add("PharadeusDestructibleFromEgg");

			GameObject blast = Child(g, "Blast", Vector3.zero);
			egg.explodeAnimParent = blast.transform;
			var particles = blast.AddComponent<ParticleSystem>();
			particles.playOnAwake = false;
			particles.loop = false;
			particles.duration = 1f;
			egg.explodeParticles = particles;
			GameObject sprite = Child(blast, "BlastSprite", Vector3.zero);
			sprite.AddComponent<MeshRenderer>().enabled = false;
			sprite.AddComponent<exSprite>().enabled = false;
			var anim = sprite.AddComponent<exSpriteAnimation>();
			anim.playAutomatically = false;
			anim.defaultAnimation = SpriteClip("Blast", 0.5f, WrapMode.Once);
			anim.animations.Add(anim.defaultAnimation);
			egg.explodeAnimForward = anim;
		});
	}

	static exSpriteAnimation Wing(GameObject parent, string side)
	{
		GameObject g = Child(parent, side + "Wing", Vector3.zero);
		g.AddComponent<exSprite>();
		var anim = g.AddComponent<exSpriteAnimation>();
		anim.playAutomatically = false;
		foreach (string move in new[] { "PreAwake", "Awake", "Idle", "Lightningstrike", "Attack_Crashland", "Layegg", "Death", "PostDeath" })
			anim.animations.Add(SpriteClip(side + "_Wing_" + move, 0.5f, move == "Idle" || move.StartsWith("P") ? WrapMode.Loop : WrapMode.Once));
		return anim;
	}

	Animation Gate(string name, float x, params string[] clips)
	{
		var gate = Child(root, name, new Vector3(x, 2f, 0f)).AddComponent<Animation>();
		foreach (string clip in clips)
			AddClip(gate, clip, 1f, WrapMode.Once);
		return gate;
	}

	static Rigidbody Debris(GameObject wall, float y)
	{
		GameObject piece = Child(wall, "Debris", Vector3.zero);
		piece.transform.position = new Vector3(2.5f, y, 0f);
		return piece.AddComponent<Rigidbody>();
	}

	/// A charged hand of the given kind at the heart for a few frames, taken away again.
	void HitTheHeart<T>(Charge charge) where T : MonoBehaviour
	{
		var hand = new GameObject("Hand");
		hand.transform.position = heart.transform.position;
		hand.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 1f);
		T component = hand.AddComponent<T>();
		if (component is ChargeHand)
			(component as ChargeHand).charge = charge;
		else
			(component as StaffChargeHand).charge = charge;
		Host.Run(3);
		Object.Destroy(hand);
		Host.Step();
	}

	[Fact]
	public void TouchingTheStartWakesTheBirdBehindAClosedLidItsEggChasesThePlayerAndBreaksTheWall()
	{
		Player player = Start();
		Assert.True(body.IsPlaying("PreAwake"));

		Hold(KeyCode.A, 80);   // past the lid's trigger, onto the start
		Assert.InRange(player.transform.position.x, 7f, 8.4f);
		Assert.True(entryGate.IsPlaying("PharadeusEntryClose"));
		Assert.True(body.IsPlaying("Awake"));

		// Awake, a pause, then the egg: laid under the bird, it opens and runs at the player.
		Host.Run(60 + 90 + 35);
		PharadeusEgg egg = Object.FindObjectOfType(typeof(PharadeusEgg)) as PharadeusEgg;
		Assert.NotNull(egg);
		Assert.Same(root.transform, egg.transform.parent);
		float laidAt = egg.transform.position.x;
		Host.Run(80);
		Assert.True(egg.transform.position.x > laidAt + 0.5f, "ran right, at the player");
		Assert.True(egg.transform.position.x < 2f, "the wall holds it");
		Assert.True(wall.collider.enabled);

		Host.Run(130);  // its time is up: it explodes against the wall, which falls
		Assert.False(wall.collider.enabled);
		Assert.False(wall.debrisPieces[0].isKinematic);
		wall.debrisPieces[0].angularVelocity = new Vector3(0f, 0f, 3f);   // it tumbles as it falls
		Assert.True(Player.player);
		Host.Run(150);
		Assert.False(egg);
		Assert.False(wall.debrisPieces[0].gameObject.activeSelf);

		// Leaving the scene puts the wall back as it stood.
		root.GetComponent<Scene>().TurnOn();
		root.GetComponent<Scene>().TurnOff(false);
		Assert.True(wall.debrisPieces[0].gameObject.activeSelf);
		Assert.Equal(new Vector3(2.5f, 1f, 0f), wall.debrisPieces[0].transform.position);
		Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, wall.debrisPieces[0].transform.rotation), 2);
	}

	[Fact]
	public void ThePlayerTouchingTheEggWhileItIsAboutToExplodeSetsItOffOnce()
	{
		SoundConfig.config.egg.explode = new SoundGroupOneFadeAble { sound = new AudioClip("egg_explode", 3f) };
		Player player = Start();
		Hold(KeyCode.A, 80);
		Host.Run(60 + 90 + 35);
		PharadeusEgg egg = Object.FindObjectOfType(typeof(PharadeusEgg)) as PharadeusEgg;
		for (int i = 0; i < 300 && !egg.mainEggAnimation.IsPlaying("Explode"); i++)
			Host.Step();

		Host.Run(48);   // its 1.3 second fuse is burning: the player touches it, it blows at once
		player.transform.position = egg.transform.position;
		Host.Run(36);   // past the fuse's end
		Assert.Single(egg.GetComponent<AudioSourcePool>().EachPlaying(), s => s.clip.name == "egg_explode");
	}

	[Fact]
	public void ChargedHitsOnTheGlowingHeartHurtTheBirdTillItDiesAndTheDefeatLeavesTheLidOpenNextTime()
	{
		Start();
		Hold(KeyCode.A, 80);
		HitTheHeart<StaffChargeHand>(Charge.Positive);   // still waking: the heart is dark
		Assert.Equal(3, bird.livesLeft);
		Host.Run(60);

		HitTheHeart<StaffChargeHand>(Charge.Neutral);    // no charge, no harm
		Assert.Equal(3, bird.livesLeft);
		HitTheHeart<StaffChargeHand>(Charge.Positive);
		Assert.Equal(2, bird.livesLeft);
		Assert.True(body.IsPlaying("Pain"));
		Host.Run(30);
		HitTheHeart<ForwardHand>(Charge.Negative);
		Assert.Equal(1, bird.livesLeft);
		Host.Run(30);
		HitTheHeart<ForwardHand>(Charge.Positive);
		Assert.Equal(0, bird.livesLeft);
		Assert.True(body.IsPlaying("Death"));
		Boss defeated = 0;
		SavedGame.Load(s => defeated = s.defeatedBosses);
		Assert.Equal(Boss.Faradeus, defeated & Boss.Faradeus);
		Host.Run(65);   // dead: the gates open
		Assert.True(body.IsPlaying("PostDeath"));
		Assert.True(entryGate.IsPlaying("PharadeusEntryOpen"));

		// The player leaves; the next load shows it dead, the lid gone, so the gates stay open.
		root.GetComponent<Scene>().TurnOn();
		root.GetComponent<Scene>().TurnOff(false);
		Host.LoadLevel(SceneName);
		Host.Run(2);
		Assert.True(body.IsPlaying("PostDeath"));
		Assert.False(lid.activeInHierarchy);
		SpawnPlayer(13f);
		Host.Run(30);
		Hold(KeyCode.A, 80);
		Assert.False(entryGate.IsPlaying("PharadeusEntryClose"));
		Assert.True(body.IsPlaying("PostDeath"));
	}
}
