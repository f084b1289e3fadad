using UnityEngine;
using Xunit;

/// Issue 7: streamed scenes and the trigger areas in them, built as a scene holds them, with the
/// player prefab walking in and out through the host loop.
public class SceneTests : World
{
	public SceneTests()
	{
		PlayerPrefab();
		// Host.Reset sends no OnDestroy, so scenes of an earlier test would stay listed.
		Scene.allScenes.Clear();
	}

	/// <summary>
	/// A scene's root, named after the scene, with the ground the player walks on.
	/// </summary>
	static GameObject SceneRoot(string name, params string[] neighbours)
	{
		var root = new GameObject(name);
		root.AddComponent<Scene>().neighbouringNearbyScenes = neighbours;
		Box(root, "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(60f, 1f, 2f), false);
		return root;
	}

	static Animation Animated(GameObject parent, string name, string clip)
	{
		return Animated(Child(parent, name, Vector3.zero), clip, 0.5f);
	}

	[Fact]
	public void WalkingIntoASceneAreaTurnsTheSceneOnAndLoadsItsNeighbourAndLeavingTurnsItOff()
	{
		GameObject door = null;
		Light lamp = null, nextLamp = null;
		Host.RegisterLevel("X", () => {
			var root = SceneRoot("X", "Y");
			Box(root, "Area", new Vector3(10f, 3f, 0f), new Vector3(20f, 10f, 4f), true).AddComponent<SceneArea>();
			door = Child(root, "Door", new Vector3(15f, 1f, 0f));
			door.SetActive(false);
			Child(root, "DoorOpener", Vector3.zero).AddComponent<SceneGameObjectActivator>().target = door;
			lamp = Child(root, "Lamp", new Vector3(5f, 4f, 0f)).AddComponent<Light>();
			root.AddComponent<SceneComponentToggle>().target = lamp;
			SpawnPlayer(-3f);
		});
		Host.RegisterLevel("Y", () => {
			var root = SceneRoot("Y");
			root.transform.position = new Vector3(60f, 0f, 0f);
			nextLamp = Child(root, "Lamp", new Vector3(0f, 4f, 0f)).AddComponent<Light>();
			root.AddComponent<SceneComponentToggle>().target = nextLamp;
		});
		Host.LoadLevel("X");
		Host.Step();
		Assert.False(lamp.enabled);   // Init: the toggle keeps its lamp off until the scene is entered
		Assert.False(door.activeSelf);

		Hold(KeyCode.D, 75);          // into the area: the scene turns on, its neighbour loads
		Assert.True(door.activeSelf);
		Assert.True(lamp.enabled);
		Assert.True(GameObject.Find("/Y"));
		Assert.False(nextLamp.enabled);   // the neighbour's behaviours had their Init

		Hold(KeyCode.A, 90);          // back out: the area's poll sees the player gone
		Host.Run(10);
		Assert.False(lamp.enabled);
		Assert.True(door.activeSelf);
	}

	[Fact]
	public void APBTriggerAreaFiresItsListenersWhenAListedTypeEntersAndNotForOthers()
	{
		GameObject gate = null, crate = null;
		Host.Build(() => {
			Box(null, "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(40f, 1f, 2f), false);
			var button = Box(null, "Button", new Vector3(4f, 1f, 0f), new Vector3(4f, 2f, 2f), true);
			button.AddComponent<PBTriggerArea>()._triggingTypes.Add("Player");
			gate = Child(null, "Gate", new Vector3(8f, 1f, 0f));
			gate.SetActive(false);
			button.AddComponent<PBActivator>().remoteTarget = gate;
			crate = Box(null, "Crate", new Vector3(5.5f, 4f, 0f), Vector3.one, false);
			crate.AddComponent<Rigidbody>();
			SpawnPlayer(0f);
		});
		Host.Run(60);                 // the crate falls into the button: no listed type
		Assert.True(crate.transform.position.y < 1f);
		Assert.False(gate.activeSelf);

		Hold(KeyCode.D, 45);          // the player steps in
		Assert.True(gate.activeSelf);
	}

	/// <summary>
	/// Seen failing: the area's Awake skips base.Awake(), so it never finds its compound
	/// (areaCompound stays null; calling FindCompound after the build makes this pass).
	/// </summary>
	[Fact]
	public void APBTriggerAreaUnderACompoundAlsoFiresTheCompoundsListeners()
	{
		GameObject gate = null;
		Host.Build(() => {
			Box(null, "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(40f, 1f, 2f), false);
			var plate = Child(null, "Plates", Vector3.zero);
			var compound = plate.AddComponent<PBTriggerAreaCompound>();
			compound.triggingTypes.Add("Player");
			gate = Child(null, "Gate", new Vector3(8f, 1f, 0f));
			gate.SetActive(false);
			plate.AddComponent<PBActivator>().remoteTarget = gate;
			Box(plate, "Plate", new Vector3(4f, 1f, 0f), new Vector3(4f, 2f, 2f), true).AddComponent<PBTriggerArea>()._triggingTypes.Add("Player");
			SpawnPlayer(0f);
		});
		Hold(KeyCode.D, 45);
		Assert.True(gate.activeSelf);
	}

	[Fact]
	public void ThePlayersFootstepsSoundRainyInsideARainyAreaAndDryAgainOutside()
	{
		Player player = null;
		Host.Build(() => {
			Box(null, "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(60f, 1f, 2f), false);
			Box(null, "Rain", new Vector3(10f, 3f, 0f), new Vector3(8f, 8f, 2f), true).AddComponent<RainyArea>();
			player = SpawnPlayer(0f);
		});
		Host.Press(KeyCode.D);
		Host.Run(60);
		Assert.Equal("player_footstepsGround", LastFootstep(player));
		Host.Run(90);                 // x 6..14 is in the rain
		Assert.Equal("player_footstepsRainy", LastFootstep(player));
		Host.Run(120);                // out past x 14 again
		Host.Release(KeyCode.D);
		Assert.Equal("player_footstepsGround", LastFootstep(player));
	}

	static string LastFootstep(Player player)
	{
		string last = null;
		float latest = float.MaxValue;
		foreach (AudioSource s in player.GetComponents<AudioSource>())
			if (s.isPlaying && s.clip != null && s.clip.name.StartsWith("player_footsteps") && s.time < latest)
			{
				latest = s.time;
				last = s.clip.name;
			}
		return last;
	}

	[Fact]
	public void ALeverLoadsItsOwnScenesAndUnloadsTheOtherLeversScenes()
	{
		Host.RegisterLevel("Hub", () => {
			var root = SceneRoot("Hub");
			var controller = root.AddComponent<SceneNeighbourController>();
			var west = Lever(root, "WestLever", 2f, controller);
			var east = Lever(root, "EastLever", 6f, controller);
			controller.leverEntries = new[] { Entry("West", west), Entry("East", east) };
			SpawnPlayer(0f);
		});
		Host.RegisterLevel("West", () => SceneRoot("West").transform.position = new Vector3(-70f, 0f, 0f));
		Host.RegisterLevel("East", () => SceneRoot("East").transform.position = new Vector3(70f, 0f, 0f));
		Host.LoadLevel("Hub");

		Hold(KeyCode.D, 40);          // onto the west lever
		Assert.True(GameObject.Find("/West"));
		Assert.False(GameObject.Find("/East"));

		Hold(KeyCode.D, 60);          // on to the east lever: east loads, west goes
		Assert.True(GameObject.Find("/East"));
		Assert.False(GameObject.Find("/West"));
	}

	static SceneNeighbourLever Lever(GameObject root, string name, float x, SceneNeighbourController controller)
	{
		var g = Box(root, name, new Vector3(x, 1f, 0f), new Vector3(0.5f, 2f, 2f), true);
		var lever = g.AddComponent<SceneNeighbourLever>();
		lever.controller = controller;
		lever.waitAnimation = Animated(g, "Wheel", "spin");
		lever.readyAnimations = new[] { Animated(g, "Gate", "lift") };
		return lever;
	}

	static SceneNeighbourLeverEntry Entry(string scene, SceneNeighbourLever lever)
	{
		return new SceneNeighbourLeverEntry { scene = scene, lever = lever };
	}
}
