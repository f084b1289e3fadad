using UnityEngine;
using Xunit;

/// Issue 15: the monsters (Ironlouse, VoltWalker, Grue), their spawner, navigation and kill boxes,
/// run through the host loop on boxes built as a scene would hold them.
public class MonsterTests : World
{
	// Each ex2D clip shows its own frame index, so the sprite tells which clip played last.
	static readonly string[] frames = { "", "walk", "turn", "fold", "unfold", "clamped", "deliver", "die" };

	static exSpriteAnimClip Clip(string name, int frame, float length, WrapMode mode, string evt = null)
	{
		var clip = new exSpriteAnimClip();
		clip.name = name;
		clip.wrapMode = mode;
		clip.AddFrame(null, frame, length);
		if (evt != null)
			clip.eventInfos.Add(new exSpriteAnimClip.EventInfo { time = length, methodName = evt });
		return clip;
	}

	/// A walking monster's root: box, body, contacts, sound pool and its ex2D sprite with the clips
	/// (names suffixed for the Ironlouse's charge).
	static GameObject MonsterBody(string name, Vector3 position, string suffix, params exSpriteAnimClip[] extra)
	{
		var g = new GameObject(name);
		g.transform.position = position;
		g.AddComponent<BoxCollider>();
		g.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
		g.AddComponent<ContactAwareBody>();
		g.AddComponent<AudioSourcePool>();
		g.AddComponent<exSprite>();
		var anim = g.AddComponent<exSpriteAnimation>();
		anim.playAutomatically = false;
		anim.animations.Add(Clip("walk" + suffix, 1, 0.4f, WrapMode.Loop, "stepSound"));
		anim.animations.Add(Clip("turn" + suffix, 2, 0.3f, WrapMode.Once, "EndTurn"));
		anim.animations.Add(Clip("fold" + suffix, 3, 0.2f, WrapMode.Once));
		anim.animations.Add(Clip("unfold" + suffix, 4, 0.2f, WrapMode.Once));
		anim.animations.Add(Clip("clamped" + suffix, 5, 0.2f, WrapMode.Once));
		anim.animations.AddRange(extra);
		return g;
	}

	static string Showing(GameObject monster)
	{
		return frames[monster.GetComponent<exSprite>().index];
	}

	static void Ground()
	{
		BoxAt(null, "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(40f, 1f, 1f), false);
	}

	[Fact]
	public void IronlouseFoldsInTheAirUnfoldsOnLandingWalksAndTurnsAtAWall()
	{
		GameObject louse = null;
		Host.Build(() =>
		{
			Ground();
			BoxAt(null, "Wall", new Vector3(4f, 1.5f, 0f), new Vector3(1f, 3f, 1f), false);
			louse = MonsterBody("Ironlouse", new Vector3(0f, 2f, 0f), "_positive");
			var attractor = louse.AddComponent<Attractor>();
			attractor.charge = Charge.Positive;
			attractor.chargeable = true;
			attractor.strength = 1f;
			louse.AddComponent<ChargeSoundEmitter>();
			louse.AddComponent<IronlouseAnimationController>();
			louse.AddComponent<Ironlouse>();
		});

		Host.Run(15);   // dropped in: folded while it falls
		Assert.Equal("fold", Showing(louse));
		Host.Run(30);   // down: after a few still steps it unfolds, and 0.2 s on it walks right
		Assert.True(louse.transform.position.y < 0.6f);
		Assert.Equal("unfold", Showing(louse));
		Host.Run(30);
		Assert.Equal("walk", Showing(louse));
		Assert.InRange(louse.rigidbody.velocity.x, 1.5f, 1.8f);   // maxMomentum 1.75 at mass 1

		Host.Run(120);  // at the wall: the turn plays, then it walks back left
		Assert.True(louse.transform.localScale.x < 0f, "turned");
		Assert.Equal("walk", Showing(louse));
		Assert.True(louse.rigidbody.velocity.x < -1.5f, "walking left: " + louse.rigidbody.velocity.x);
		Assert.InRange(louse.transform.position.x, 1f, 3.01f);
	}

	[Fact]
	public void VoltWalkerChargesTheChargeableBoxItWalksIntoAndDiesToAStaffChargeHand()
	{
		GameObject walker = null;
		Attractor box = null;
		Host.Build(() =>
		{
			Ground();
			var crate = BoxAt(null, "Crate", new Vector3(3f, 0.5f, 0f), Vector3.one, false);
			crate.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
			box = crate.AddComponent<Attractor>();
			box.charge = Charge.Positive;
			box.chargeable = true;
			box.strength = 1f;
			walker = MonsterBody("VoltWalker", new Vector3(0f, 0.55f, 0f), "",
				Clip("deliver", 6, 0.3f, WrapMode.Once, "EndDeliver"), Clip("die", 7, 0.5f, WrapMode.Once));
			var zap = Child(walker, "Zap", Vector3.zero);
			zap.AddComponent<exSprite>().enabled = false;
			var zapAnimation = zap.AddComponent<exSpriteAnimation>();
			zapAnimation.playAutomatically = false;
			zapAnimation.animations.Add(Clip("die", 7, 0.5f, WrapMode.Once));
			walker.AddComponent<VoltWalkerAnimationController>();
			walker.AddComponent<VoltWalker>().deliverCharge = Charge.Negative;
		});

		Host.Run(150);  // walks right into the box and hands it its charge
		Assert.Equal(Charge.Negative, box.charge);
		Assert.True(walker.transform.position.x > 1f);

		var hand = new GameObject("StaffHand");
		hand.transform.position = walker.transform.position;
		hand.AddComponent<BoxCollider>();
		hand.AddComponent<StaffChargeHand>();
		Host.Run(3);    // the hand touches it: the die clip plays on it and its zap
		Assert.Equal("die", Showing(walker));
		Assert.True(walker.transform.Find("Zap").GetComponent<exSprite>().enabled);
		Assert.True(walker);
		Host.Run(35);   // removed once the die clip is over
		Assert.False(walker);
	}

	[Fact]
	public void SpawnerKeepsItsUnitsAliveAndReplacesOneThatDies()
	{
		GameObject crate = Host.BuildPrefab("Crate", g =>
		{
			g.AddComponent<BoxCollider>();
			g.AddComponent<Rigidbody>();
		});
		Spawner spawner = null;
		Host.Build(() =>
		{
			Ground();
			var g = new GameObject("CrateSpawner");
			g.transform.position = new Vector3(0f, 3f, 0f);
			g.AddComponent<SpawnerToken>().spawnerName = "MonsterTestsCrates";
			spawner = g.AddComponent<Spawner>();
			spawner.target = crate;
			spawner.units = 2;
			spawner.waitSeconds = 0.5f;
			spawner.liveSeconds = 0f;
		});

		Host.Run(90);   // one now, the second half a second later, then no more
		Assert.Equal(2, spawner.transform.childCount);
		Host.Run(60);
		Assert.Equal(2, spawner.transform.childCount);

		GameObject dead = spawner.transform.GetChild(0).gameObject;
		Object.Destroy(dead);
		Host.Step();
		Assert.Equal(1, spawner.transform.childCount);
		Host.Run(90);   // replaced, and only that one
		Assert.Equal(2, spawner.transform.childCount);
		Assert.False(dead);
		Host.Run(60);
		Assert.Equal(2, spawner.transform.childCount);
	}

	[Fact]
	public void AnIndependentSpawnerOutsideASceneSpawnsAtTheTopAndARestartOnlyFillsTheGap()
	{
		GameObject crate = Host.BuildPrefab("Crate", g =>
		{
			g.AddComponent<BoxCollider>();
			g.AddComponent<Rigidbody>().isKinematic = true;
		});
		Spawner spawner = null;
		Host.Build(() =>
		{
			var g = new GameObject("FreeCrateSpawner");
			g.AddComponent<SpawnerToken>().spawnerName = "MonsterTestsFreeCrates";
			spawner = g.AddComponent<Spawner>();
			spawner.target = crate;
			spawner.independents = true;
			spawner.units = 2;
			spawner.waitSeconds = 0.5f;
			spawner.liveSeconds = 0f;
		});
		Host.Run(90);
		Assert.Equal(2, Object.FindObjectsOfType(typeof(SpawnerChild)).Length);
		Assert.Equal(0, spawner.transform.childCount);

		spawner.SpawnerStop();     // the independents stay
		spawner.units = 1;
		spawner.SpawnerStart();    // one more alive than it wants: nothing to spawn
		Host.Run(120);
		Assert.Equal(2, Object.FindObjectsOfType(typeof(SpawnerChild)).Length);
	}

	[Fact]
	public void KillColliderKillsTheListedTypeThatTouchesItAndNothingElse()
	{
		GameObject listed = null, other = null;
		Host.Build(() =>
		{
			var g = BoxAt(null, "Spikes", new Vector3(0f, -0.5f, 0f), new Vector3(10f, 1f, 1f), false);
			var kill = g.AddComponent<KillCollider>();
			kill.usesAudioSources = false;
			kill.triggingTypes.Add("SpeedLimited");
			listed = BoxAt(null, "Limited", new Vector3(-2f, 2f, 0f), Vector3.one, false);
			listed.AddComponent<Rigidbody>();
			listed.AddComponent<SpeedLimited>().maxSpeed = 20f;
			other = BoxAt(null, "Stone", new Vector3(2f, 2f, 0f), Vector3.one, false);
			other.AddComponent<Rigidbody>();
		});

		Host.Run(60);   // both land on it: only the listed type is killed, the stone rests on top
		Assert.False(listed);
		Assert.True(other);
		Assert.InRange(other.transform.position.y, 0.4f, 0.6f);
	}

	static MonsterNavigationNode Node(string name, float left, float right)
	{
		var g = BoxAt(null, name, new Vector3((left + right) / 2f, 2f, 0f), new Vector3(right - left, 4f, 1f), true);
		return g.AddComponent<MonsterNavigationNode>();
	}

	static void Link(MonsterNavigationNode left, MonsterNavigationNode right)
	{
		left.SetNeighbour(right, MonsterNavigationDirection.Right);
		right.SetNeighbour(left, MonsterNavigationDirection.Left);
	}

	/// The grue with its model child (the clips and the handler of their events) made first.
	static GameObject Grue(Vector3 position)
	{
		var g = new GameObject("Grue");
		g.transform.position = position;
		var model = Child(g, "model", Vector3.zero);
		var animation = model.AddComponent<Animation>();
		AddClip(animation, "idle", 1f, WrapMode.Loop);
		AddClip(animation, "run", 0.6f, WrapMode.Loop);
		AddClip(animation, "launch", 0.2f, WrapMode.Once, "launch", 0.15f);
		AddClip(animation, "jump", 0.5f, WrapMode.Once);
		AddClip(animation, "attack", 0.4f, WrapMode.Once, "attack", 0.25f);
		AddClip(animation, "give_up", 0.8f, WrapMode.Once);
		AddClip(animation, "climb", 0.5f, WrapMode.Once);
		AddClip(animation, "death", 1f, WrapMode.Once);
		AddClip(animation, "faint", 1f, WrapMode.Once);
		model.AddComponent<GrueAnimationHandler>();
		g.AddComponent<Grue>();
		g.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
		return g;
	}

	/// Ground, nodes A - B - C linked both ways, a jump mark in B before a low wall, the grue in A
	/// and the player in C; node D beyond C is linked to nothing.
	static void Chase(out GameObject grue, out Player player)
	{
		MonsterNavigationNode.playerCurrentlyIn.Clear();
		MonsterNavigationNode.playerFoundAt = string.Empty;
		GameBuilders.BuildPlayerPrefab();
		GameObject g = null;
		Player p = null;
		Host.Build(() =>
		{
			BoxAt(null, "Ground", new Vector3(10f, -0.5f, 0f), new Vector3(60f, 1f, 1f), false);
			MonsterNavigationNode a = Node("NodeA", -6f, 2f), b = Node("NodeB", 2f, 12f), c = Node("NodeC", 12f, 20f);
			Node("NodeD", 24f, 32f);
			Link(a, b);
			Link(b, c);
			BoxAt(null, "JumpMark", new Vector3(5.5f, 0.5f, 0f), Vector3.one, true).AddComponent<JumpTrigger>().jumpWhenComingFrom = JumpTrigger.JumpWhenComingFrom.Left;
			BoxAt(null, "LowWall", new Vector3(8f, 0.75f, 0f), new Vector3(1f, 1.5f, 1f), false);
			g = Grue(new Vector3(-2f, 0.5f, 0f));
			p = SpawnPlayer(17f);
		});
		grue = g;
		player = p;
	}

	[Fact]
	public void GrueFollowsThePlayerNodeToNodeJumpsAtTheMarkAndEatsHim()
	{
		GameObject grue;
		Player player;
		Chase(out grue, out player);
		var animation = grue.GetComponentInChildren<Animation>();

		float highestBeforeMark = 0f, highest = 0f;
		for (int i = 0; i < 120 && grue.transform.position.x < 4f; i++)
		{
			Host.Step();
			highestBeforeMark = Mathf.Max(highestBeforeMark, grue.transform.position.y);
		}
		Assert.True(animation.IsPlaying("run"));   // runs right towards the player's node
		Assert.True(grue.rigidbody.velocity.x > 3.5f);
		Assert.True(highestBeforeMark < 0.6f);
		for (int i = 0; i < 300 && Player.player; i++)
		{
			Host.Step();
			highest = Mathf.Max(highest, grue.transform.position.y);
		}
		Assert.True(highest > 2f, "jumped over the wall at the mark: " + highest);
		Assert.False(Player.player);               // reached and eaten in node C
		Assert.InRange(grue.transform.position.x, 14f, 17f);
		Host.Run(70);
		Assert.False(player);
	}

	[Fact]
	public void GrueGivesUpTheChaseWhenThePlayerGoesWhereNoNodeLeads()
	{
		GameObject grue;
		Player player;
		Chase(out grue, out player);
		var animation = grue.GetComponentInChildren<Animation>();
		Host.Run(30);
		Assert.True(animation.IsPlaying("run"));

		player.transform.position = new Vector3(28f, 0.7f, 0f);   // into node D, linked to nothing
		Host.Run(12);
		Assert.True(animation.IsPlaying("give_up"));
		Host.Run(60);   // the give-up is over: it stands idle where it stopped
		Assert.True(animation.IsPlaying("idle"));
		float x = grue.transform.position.x;
		Host.Run(60);
		Assert.Equal(x, grue.transform.position.x, 2);
		Assert.True(Player.player);
	}
}
