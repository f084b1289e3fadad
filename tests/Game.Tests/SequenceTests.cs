/*
 * Builds the game's scripted sequences (actor timelines, player-driven animation areas with
 * machine sounds, watch and theater camera areas, the card showcase, reset responders and the
 * end-game remover) and checks their effects frame by frame through the host loop. Objects are
 * created inside Host.Build and kept in captured locals; the tests then advance time with
 * Host.Run, or walk the player with WalkRightUntil, which steps until a condition holds. Animated
 * gives every clip a Once wrap and optional end-of-clip events, Area makes the trigger volumes,
 * and Level adds ground and the player. Dispose puts the saved-game statics back after each test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// Issue 20: the sequences a level places (actor lists, animation areas and their machine sounds,
/// watch and theater areas, the card showcase, what goes on a player reset or at the game's end),
/// built as a scene holds them and run through the host loop.
public class SequenceTests : World
{
	public override void Dispose()
	{
		// The card showcase test writes slot 1's save; this resets slot and multiplier so later
		// tests do not start from it.
		SavedGame.NewGame(1, 1);   // the slot in play and the chosen multiplier are statics
		base.Dispose();
	}

	static GameObject Area(GameObject parent, string name, float x)
	{
		// Centre y 2 and height 4 put the bottom on the ground at y 0; 2 wide, so an area at x 4
		// spans x 3..5.
		return BoxAt(parent, name, new Vector3(x, 2f, 0f), new Vector3(2f, 4f, 2f), true);
	}

	static Animation Animated(GameObject g, string clip, float length, params string[] endEvents)
	{
		var animation = g.AddComponent<Animation>();
		// Nothing plays until an area, actor or trigger starts it.
		animation.playAutomatically = false;
		var c = new AnimationClip(clip, length);
		c.wrapMode = WrapMode.Once;
		// Each name becomes an event at the clip's last instant; the lift test passes "EndStop"
		// this way so the plateau's clip sends it on reaching its end.
		foreach (string e in endEvents) c.AddEvent(new AnimationEvent { functionName = e, time = length });
		animation.AddClip(c, clip);
		// Set as the default clip so a Play call with no name plays it.
		animation.clip = animation[clip].clip;
		return animation;
	}

	/// The ground of a scene under root, and the player from the shared prefab at (x, 0.7).
	static Player Level(GameObject root, float x)
	{
		// A 60 x 1 x 2 collider centred at y -0.5, so its top is at y 0.
		ChildAt(root, "Ground", new Vector3(0f, -0.5f, 0f)).AddComponent<BoxCollider>().size = new Vector3(60f, 1f, 2f);
		return SpawnPlayer(x);
	}

	/// Holds the right key until until() (or 10 s).
	static void WalkRightUntil(System.Func<bool> until)
	{
		Host.Press(KeyCode.D);
		// 600 steps is 10 s at 60 steps a second. The condition is tested before each step, so
		// none run if it already holds; the key is released either way, and callers assert
		// afterwards.
		for (int i = 0; i < 600 && !until(); i++) Host.Step();
		Host.Release(KeyCode.D);
	}

	static bool Hears(Component c, string clip)
	{
		// Only sources still playing count, so a clip that has finished is no longer heard.
		return c.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.name == clip);
	}

	[Fact]
	public void AnActorManagerPlaysItsTimedListAfterItsDelayAndLoops()
	{
		Animation curtain = null;
		exSpriteAnimation dancer = null;
		GameObject lamp = null, door = null, gate = null;
		GameObject sign = null, banner = null;
		Host.Build(() => {
			curtain = Animated(new GameObject("Curtain"), "open", 2f);
			dancer = new GameObject("Dancer").AddComponent<exSpriteAnimation>();
			dancer.playAutomatically = false;
			var dance = new exSpriteAnimClip { name = "dance", wrapMode = WrapMode.Loop };
			dance.AddFrame(null, 0, 0.5f);
			dancer.animations.Add(dance);
			lamp = new GameObject("Lamp");
			door = new GameObject("Door");
			var button = new GameObject("Button");
			gate = new GameObject("Gate");
			gate.SetActive(false);
			button.AddComponent<PBActivator>().remoteTarget = gate;
			sign = new GameObject("Sign");
			sign.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse")) { color = Color.white };
			banner = new GameObject("Banner");
			banner.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse")) { color = new Color(1f, 1f, 1f, 0f) };

			var manager = new GameObject("Stage").AddComponent<ActorManager>();
			manager.playOnAwake = true;
			// The list starts at 0.5 s. It loops, and restartAfter 2 starts it again at 2.5 s;
			// with the same 0.5 s delay it plays again at 3 s.
			manager.delayAwake = 0.5f;
			manager.loop = true;
			manager.restartAfter = 2f;
			// The checks below expect each delay to count from the list's start and not from the
			// previous entry: the dancer and the door act at 0.75 s and the lamp at 1.0 s, which
			// the checks at 0.85 s and 1.1 s read.
			manager.allActors = new List<Actor> {
				new Actor { actor = curtain.gameObject, type = Actor.ActorAnimType.UnityAnimation, name = "open", length = 0.5f },
				new Actor { actor = dancer.gameObject, type = Actor.ActorAnimType.ex2dAnimation, name = "dance", delay = 0.25f },
				new Actor { actorHint = "Lamp", type = Actor.ActorAnimType.DisableObject, delay = 0.5f },
				new Actor { actor = door, type = Actor.ActorAnimType.ToggleObject, delay = 0.25f },
				new Actor { actor = sign, type = Actor.ActorAnimType.FadeOut, length = 1f },
				new Actor { actor = button, type = Actor.ActorAnimType.PushButton },
				new Actor { actor = banner, type = Actor.ActorAnimType.FadeInn },   // no length: shown at once
			};
		});

		Host.Run(24);              // 0.4 s: still waiting
		Assert.False(curtain.isPlaying);
		Assert.True(door.activeSelf);
		Host.Run(12);              // 0.6 s
		Assert.True(curtain.IsPlaying("open"));
		Assert.True(gate.activeSelf);
		// The sign's 1 s fade-out began at 0.5 s: alpha is about 0.9 at 0.6 s, about 0.4 at 1.1 s
		// and near 0 by 1.7 s.
		Assert.InRange(sign.renderer.material.color.a, 0.8f, 0.99f);
		Assert.Equal(1f, banner.renderer.material.color.a);
		Host.Run(15);              // 0.85 s
		Assert.True(dancer.IsPlaying("dance"));
		Assert.False(door.activeSelf);
		Assert.True(lamp.activeSelf);
		Host.Run(15);              // 1.1 s: the curtain's half second is over; the lamp found by name and turned off
		Assert.False(curtain.isPlaying);
		Assert.False(lamp.activeSelf);
		Assert.InRange(sign.renderer.material.color.a, 0.35f, 0.45f);
		Host.Run(36);              // 1.7 s
		Assert.True(sign.renderer.material.color.a < 0.001f);
		Assert.False(door.activeSelf);

		Object.Destroy(lamp);      // the lamp found by name is replaced by another of that name
		Host.Build(() => lamp = new GameObject("Lamp"));
		Host.Run(102);             // 3.4 s: restarted at 2.5 s, played again at 3 s
		Assert.True(door.activeSelf);
		Assert.True(curtain.IsPlaying("open"));
		Host.Run(12);              // 3.6 s: the new lamp found by name and turned off
		Assert.False(lamp.activeSelf);
	}

	static void MachineSounds()
	{
		// Writes into the shared sound config, giving every machine sound a named clip so Hears
		// can match it by name.
		MachineSounds machine = SoundConfig.config.machine;
		machine.start.sound = new AudioClip("machine_start", 0.3f);
		machine.turnForward.sound = new AudioClip("machine_turnForward", 0.3f);
		machine.turnBackward.sound = new AudioClip("machine_turnBackward", 0.3f);
		machine.end.sound = new AudioClip("machine_end", 0.3f);
		machine._return.sound = new AudioClip("machine_return", 0.3f);
		machine.raisePlateau.sound = new AudioClip("machine_raisePlateau", 0.5f);
		machine.tick.sound = new[] { new AudioClip("machine_tick", 0.1f) };
	}

	[Fact]
	public void AnAnimationAreaRunsItsMachineWithStartTurnTicksAndLoopUntilItsEnderStopsItAndBackOnLeaving()
	{
		PlayerPrefab();
		MachineSounds();
		AnimationArea area = null;
		Animation plateau = null;
		Player player = null;
		Host.Build(() => {
			var root = new GameObject("Scene");
			var areaObject = Area(root, "Lift", 4f);
			areaObject.AddComponent<AudioSourcePool>();
			areaObject.AddComponent<EndAnimationSound>();
			// Ticks 0.1 s long, one every 0.2 s, so a tick is audible in about half the steps.
			areaObject.AddComponent<TickLooper>().staticDelta = 0.2f;
			var plateauObject = ChildAt(root, "Plateau", new Vector3(4f, 3f, 0f));
			plateau = Animated(plateauObject, "raise", 1f, "EndStop");
			plateauObject.AddComponent<AudioSourcePool>();
			plateauObject.AddComponent<ReversableSound>();
			area = areaObject.AddComponent<AnimationArea>();
			area.targets = new[] { plateau };
			// The ender is tied to the area; the plateau's EndStop event at 1 s reaches it.
			plateauObject.AddComponent<AnimationAreaEnder>().animationArea = area;
			player = Level(root, 0f);
		});
		Host.Run(20);

		WalkRightUntil(() => plateau.isPlaying);
		Assert.Single(area.players);
		Assert.True(Hears(area, "machine_start"));
		Assert.True(Hears(area, "machine_turnForward"));
		AudioSource loop = plateau.GetComponents<AudioSource>().Single(s => s.isPlaying);
		Assert.Equal("machine_raisePlateau", loop.clip.name);
		Assert.True(loop.loop);
		Assert.Equal(1f, loop.pitch);
		Assert.Equal(1f, plateau["raise"].speed);
		int ticks = 0;
		// 50 steps at a tick in about half of them gives about 25; the range allows for step
		// alignment.
		for (int i = 0; i < 50; i++) { Host.Step(); if (Hears(area, "machine_tick")) ticks++; }
		Assert.InRange(ticks, 15, 40);   // a 0.1 s tick every 0.2 s

		// 50 + 15 = 65 steps is about 1.08 s, just past the 1 s clip.
		Host.Run(15);              // past the clip's end: the ender stops it
		Assert.False(plateau.isPlaying);
		Assert.True(Hears(area, "machine_end"));
		Assert.False(loop.isPlaying);
		ticks = 0;
		for (int i = 0; i < 30; i++) { Host.Step(); if (Hears(area, "machine_tick")) ticks++; }
		Assert.Equal(0, ticks);

		// Walking on takes the player past the area's right edge at x 5, which is why x > 5.3 is
		// checked.
		WalkRightUntil(() => plateau.isPlaying);   // out: it runs back from its end
		Assert.True(player.transform.position.x > 5.3f);
		Assert.Equal(-1f, plateau["raise"].speed);
		Assert.True(Hears(area, "machine_turnBackward"));
		Assert.True(loop.isPlaying);
		Assert.Equal(-1f, loop.pitch);
		// Running backward from the end at speed -1, 30 steps (0.5 s) leave the clip near 0.5 s.
		Host.Run(30);
		Assert.InRange(plateau["raise"].time, 0.4f, 0.6f);
	}

	[Fact]
	public void AnAnimationAreaCompoundPlaysItsTargetsForwardWhileThePlayerIsInAnyPartAndBackWhenOutOfAll()
	{
		PlayerPrefab();
		Animation bridge = null;
		PlayerAreaCompound compound = null;
		Player player = null;
		Host.Build(() => {
			var root = new GameObject("Scene");
			var bridgeArea = ChildAt(root, "BridgeArea", Vector3.zero);
			// West spans x 3..5 and East x 5..7, touching, so the player stays inside the compound
			// while crossing from one to the other.
			Area(bridgeArea, "West", 4f).AddComponent<BasicPlayerArea>();
			Area(bridgeArea, "East", 6f).AddComponent<BasicPlayerArea>();
			bridge = Animated(ChildAt(root, "Bridge", new Vector3(5f, 4f, 0f)), "lower", 2f);
			var animated = bridgeArea.AddComponent<AnimationAreaCompound>();
			animated.targets = new[] { bridge };
			compound = animated;
			player = Level(root, 0f);
		});
		Host.Run(20);

		WalkRightUntil(() => bridge.isPlaying);
		// The player's centre is still short of x 3 when its body reaches the West area.
		Assert.InRange(player.transform.position.x, 2.5f, 3.1f);
		Assert.Equal(1f, bridge["lower"].speed);
		WalkRightUntil(() => player.transform.position.x > 6f);   // across into the east part
		Host.Run(6);
		Assert.Equal(1f, bridge["lower"].speed);
		Assert.False(compound.NoPlayers());

		WalkRightUntil(() => player.transform.position.x > 9f);   // out of both
		Host.Run(6);
		Assert.True(compound.NoPlayers());
		Assert.Equal(-1f, bridge["lower"].speed);
		float time = bridge["lower"].time;
		// The 2 s clip has not finished, so reversing starts from wherever it was.
		Assert.InRange(time, 0.5f, 1.9f);   // turned where it stood
		Host.Run(6);
		Assert.True(bridge["lower"].time < time);
	}

	[Fact]
	public void AWatchAreaEasesTheCameraToItsTargetWhileThePlayerStandsInItAndLetsGoOnLeaving()
	{
		PlayerPrefab();
		Player player = null;
		Host.Build(() => {
			var root = new GameObject("Scene");
			var watch = Area(root, "Lookout", 4f).AddComponent<WatchArea>();
			watch.targetPosition = new Vector3(4f, 9f, 0f);
			watch.useCustomDuration = true;
			watch.customDuration = 1f;
			player = Level(root, 0f);
		});
		Host.Run(20);

		WalkRightUntil(() => player.transform.position.x > 4f);
		// The area's custom duration is handed to the player.
		Assert.Equal(1f, player.watchZoneDuration);
		Host.Run(30);              // 0.5 s still: watching since 0.4 s
		Assert.True(player.CameraTrackingPosition().y < 8f);
		Host.Run(66);              // the second's ease is over
		Assert.Equal(new Vector3(4f, 9f, 0f), player.CameraTrackingPosition());
		Assert.True(player.GetComponentInChildren<Animation>().IsPlaying("watch"));

		WalkRightUntil(() => player.transform.position.x > 7f);   // out: it lets go
		Host.Run(60);
		// After letting go, the camera target comes back to within 3 units of the player.
		Assert.True(Vector3.Distance(player.transform.position, player.CameraTrackingPosition()) < 3f);
	}

	[Fact]
	public void ATheaterAreaPushesItsListenersOnTimeAndEndsTheWatchAfterItsAnimationEvenWithThePlayerInside()
	{
		PlayerPrefab();
		Player player = null;
		GameObject first = null, second = null;
		Host.Build(() => {
			var root = new GameObject("Scene");
			var stage = Area(root, "Stage", 4f);
			var show = Animated(ChildAt(root, "Show", new Vector3(4f, 5f, 0f)), "show", 1f);
			first = ChildAt(root, "First", Vector3.zero);
			first.SetActive(false);
			second = ChildAt(root, "Second", Vector3.zero);
			second.SetActive(false);
			var firstButton = stage.AddComponent<PBActivator>();
			firstButton.remoteTarget = first;
			var secondButton = ChildAt(root, "SecondButton", Vector3.zero).AddComponent<PBActivator>();
			secondButton.remoteTarget = second;
			var theater = stage.AddComponent<TheaterArea>();
			theater.mainAnimation = show;
			theater.targetPosition = new Vector3(4f, 9f, 0f);
			theater.listeners = new List<TheaterAreaListener> {
				new TheaterAreaListener(firstButton, 0f), new TheaterAreaListener(secondButton, 0.5f) };
			player = Level(root, 0f);
		});
		Host.Run(20);

		WalkRightUntil(() => first.activeSelf);
		Assert.InRange(player.transform.position.x, 2.5f, 3.1f);
		Assert.False(second.activeSelf);
		Assert.Equal(2f, player.watchZoneDuration);   // the default
		Host.Run(32);
		Assert.True(second.activeSelf);
		Host.Run(45);              // 1.3 s: watching
		Assert.True(player.CameraTrackingPosition().y > 3f);

		Host.Run(30);              // 1.8 s: past its 1.5 s the watch is over though the player stays
		Assert.InRange(player.transform.position.x, 3f, 5f);
		// The camera target is back at the player's height plus cameraHeight, so the player is
		// being followed normally again.
		Assert.Equal(player.transform.position.y + player.cameraHeight, player.CameraTrackingPosition().y, 2);
	}

	[Fact]
	public void TheCardShowcaseShowsTheFoundCardsAndOnceTheGameIsCompleteAllWithTheMissingGreyed()
	{
		SavedGame.NewGame(1);
		SavedGame.SaveOrbFound((Orb)1);
		CardShowcase.Card[] cards = null;
		// Kept as an action so the same showcase can be built again in the new world after the
		// reset; cards is overwritten with the new build.
		System.Action build = () => Host.Build(() => {
			var g = new GameObject("Showcase");
			var filter = g.AddComponent<BuildSpecificObject>();
			// ~0 sets every bit of each mode enum.
			filter.contentModeFilter = (ContentMode)~0;
			filter.hardwareModeFilter = (HardwareMode)~0;
			var showcase = g.AddComponent<CardShowcase>();
			showcase.buildSpecificController = filter;
			showcase.cards = Enumerable.Range(0, 3).Select(i => {
				var card = ChildAt(g, "Card" + i, Vector3.zero);
				card.AddComponent<exSprite>();
				return new CardShowcase.Card { card = card, indexInDatabase = i };
			}).ToArray();
			cards = showcase.cards;
		});
		build();
		Host.Step();
		// Only orb 1 was saved as found, so only card 1 shows while the game is incomplete.
		Assert.Equal(new[] { false, true, false }, cards.Select(c => c.card.activeSelf));
		Assert.Same(cards[0].card.transform.parent.GetComponent<CardShowcase>(), CardShowcase.showcase);

		string save = Path.Combine(BuildConfig.savePath, "save1.yaml");
		// Marks the game complete by editing slot 1's save text; the reset and the same
		// persistentDataPath make the new world read it.
		File.WriteAllText(save, File.ReadAllText(save).Replace("gameComplete: false", "gameComplete: true"));
		Host.Reset();
		Host.persistentDataPath = saveDir;
		build();
		Host.Step();
		Assert.All(cards, c => Assert.True(c.card.activeSelf));
		Assert.Equal(Color.white, cards[1].card.GetComponent<exSprite>().color);
		// Card 2 is the one not found, so it appears with the grey, half-transparent colour.
		Assert.Equal(new Color(0.568f, 0.568f, 0.568f, 0.505f), cards[2].card.GetComponent<exSprite>().color);
	}

	[Fact]
	public void OnAPlayerResetTheRespondersThatAskForItAreDestroyedAndOthersStay()
	{
		PlayerPrefab();
		GameObject crate = null, statue = null;
		Player player = null;
		Host.RegisterLevel("007TrialRun", () => {
			var root = new GameObject("007TrialRun");
			var scene = root.AddComponent<Scene>();
			var checkpointObject = Area(root, "Checkpoint", 0f);
			var checkpoint = checkpointObject.AddComponent<Checkpoint>();
			// The checkpoint respawns the player from the configured player prefab.
			checkpoint.target = GameConfig.config.player;
			scene.checkpoints = new[] { checkpoint };
			crate = ChildAt(root, "Crate", new Vector3(3f, 1f, 0f));
			crate.AddComponent<GameEventResponder>().connections.Add(
				new GameEventConnection { gameEvent = GameEventEventType.PlayerReset, response = GameEventRespondType.Destroy });
			statue = ChildAt(root, "Statue", new Vector3(5f, 1f, 0f));
			// A responder with no connections, so the reset leaves it alone.
			statue.AddComponent<GameEventResponder>();
			player = Level(root, 0f);
		});
		Host.LoadLevel("007TrialRun");
		Host.Run(10);              // standing in the checkpoint

		player.Die(CauseOfDeath.KillZone);
		// 60 steps after the death no reset has happened yet, so the crate is still there.
		Host.Run(60);
		Assert.True(crate);
		Host.Run(40);              // 1.5 s on the checkpoint brings a new player
		Assert.NotNull(Player.player);
		Assert.False(crate);
		Assert.True(statue);
	}

	[Fact]
	public void DestroyingAnEndGameRemoverRemovesEveryEndGameTransitionObject()
	{
		GameObject remover = null;
		GameObject[] transitions = null;
		Host.Build(() => {
			transitions = new[] { new GameObject("Fade"), new GameObject("Credits") };
			foreach (GameObject t in transitions) t.AddComponent<EndGame>();
			remover = new GameObject("Remover");
			remover.AddComponent<EndGameRemover>();
		});
		Host.Step();
		// Each EndGame adds itself to the static list, so one step after building it holds both
		// objects.
		Assert.Equal(2, EndGame.transitionObjects.Count);

		// Destroying only the remover takes both transition objects with it and empties the list.
		Object.Destroy(remover);
		Host.Step();
		Assert.All(transitions, t => Assert.False(t));
		Assert.Empty(EndGame.transitionObjects);
	}
}
