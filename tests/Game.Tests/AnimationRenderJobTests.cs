/*
 * Checks several game components by running them in the test host. Each test builds its objects in
 * Host.Build, advances whole frames with Host.Step or Host.Run, then asserts on what the
 * components left behind. Runs add up within a test, so each assert sees the total time of all the
 * runs before it. The frame counts are read at sixty frames a second, as the inline comments do
 * (54 frames are 0.9 s). Objects are declared outside the build lambdas so the asserts can reach
 * them, and a destroyed object reads as false, which is how removal is checked.
 */
using UnityEngine;
using Xunit;

/// Issue 4: animation, rendering, GUI strings and the title street, run through the host loop.
public class AnimationRenderJobTests : World
{
	/// <summary>
	/// Gives the object a MeshRenderer with a Diffuse material, so that Alpha has a material to
	/// read; the parent is optional.
	/// </summary>
	static GameObject Drawn(string name, Transform parent)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		g.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		return g;
	}

	/// <summary>
	/// Reads the alpha of the object's own material, so it needs an object made by Drawn or
	/// otherwise given a renderer.
	/// </summary>
	static float Alpha(GameObject g) { return g.renderer.material.color.a; }

	[Fact]
	public void DebrisWaitsThenFadesItsPartsAndDestroysThem()
	{
		GameObject root = null, left = null, right = null;
		Host.Build(() =>
		{
			root = Drawn("Debris", null);
			left = Drawn("PartLeft", root.transform);
			right = Drawn("PartRight", root.transform);
			var debris = root.AddComponent<Debris>();
			debris.partsOfThisDebris = new[] { left, right };
			// With a one-second wait, fading starts at 1 s and alpha is 1 − 0.5 × (t − 1): 1 at
			// 0.9 s, 0.5 at 2 s, and zero at 3 s, before the 3.1 s check.
			debris.timeToWaitBeforeFading = 1;
		});

		Host.Run(54);   // 0.9 s: still waiting, opaque
		Assert.Equal(1f, Alpha(root));
		Assert.Equal(1f, Alpha(left));

		Host.Run(66);   // 2 s: fading for 1 s at half alpha per second
		Assert.InRange(Alpha(root), 0.45f, 0.55f);
		Assert.InRange(Alpha(left), 0.45f, 0.55f);
		Assert.Equal(Alpha(left), Alpha(right));

		Host.Run(66);   // 3.1 s: faded out, the debris and its parts are gone
		Assert.False(root);
		Assert.False(left);
		Assert.False(right);
	}

	[Fact]
	public void GUIAnimatePlaysAMenuClipForwardsAndBackwardsOnRealTimeWhileTheGameIsPaused()
	{
		GUIAnimate gui = null;
		Host.Build(() =>
		{
			var g = new GameObject("MenuButton");
			gui = g.AddComponent<GUIAnimate>();
			g.animation.AddClip(new AnimationClip("FlipIn", 0.5f), "FlipIn");
			g.animation.AddClip(new AnimationClip("FlipOut", 0.5f), "FlipOut");
		});
		// With time scale zero, game time stands still, so the clip can only advance on real time;
		// the last assert checks that Time.time never moved.
		Time.timeScale = 0f;
		Host.Step();
		AnimationState state = gui.animation["FlipIn"];

		gui.PlayAnimation("FlipIn");
		Host.Run(15);   // 0.25 s of real time into a 0.5 s clip
		Assert.True(gui.isPlaying);
		Assert.True(state.enabled);
		// 15 frames are 0.25 s, half of the 0.5 s clip, which gives normalizedTime 0.5.
		Assert.Equal(0.5f, state.normalizedTime, 3);
		Assert.Equal(0.5f, gui.lengthOfCurrent);

		// That makes 35 frames in all, about 0.58 s, which runs past the 0.5 s end.
		Host.Run(20);   // past its end: stopped on the end pose
		Assert.False(gui.isPlaying);
		Assert.False(state.enabled);

		gui.PlayBackwards("FlipIn");
		Assert.Equal(1f, state.normalizedTime);
		// 0.1 s of a 0.5 s clip is 0.2 of it, so going backwards from 1 gives 0.8.
		Host.Run(6);    // 0.1 s back from the end
		Assert.Equal(0.8f, state.normalizedTime, 3);
		// 36 frames back in all are 0.6 s, more than the clip, so it rests at 0.
		Host.Run(30);
		Assert.False(gui.isPlaying);
		Assert.Equal(0f, state.normalizedTime);

		gui.PlayAnimation("FlipIn");
		Host.Run(6);
		// FlipIn was 0.2 into its clip; the important call puts its state at the end and disables
		// it.
		gui.PlayAnimationImportant("FlipOut");   // cuts the flip-in short: only the flip-out plays
		Assert.Equal(1f, state.normalizedTime);
		Assert.False(state.enabled);
		Assert.True(gui.animation["FlipOut"].enabled);
		Assert.Equal(0f, Time.time);
	}

	[Fact]
	public void TGivesTheMenuStringsOfTheLanguageLanguageConfigNames()
	{
		Host.Step();
		string[] named = LanguageConfig.config.languages.ToArray();
		Assert.Contains("English", named);
		// activeLanguages must hold every configured name in the same order, since the arrays are
		// compared element by element.
		Assert.Equal(named, T.activeLanguages);   // every language shipped is complete
		T.customLanguage = named[named.Length - 1];
		Assert.Equal(named[named.Length - 1], T.currentLanguage.name);

		T.customLanguage = "Klingon";   // not a complete language: falls back to English
		Assert.Equal("English", T.customLanguage);
		Assert.Equal("English", T.currentLanguage.name);
		Assert.Equal("New Game", T.NewGame);
		Assert.Equal("Options", T.get_ByRef(T.TRef.Options));
		Assert.Equal("Trial Run", T.get_SceneName(1));

		// Scene index 7 has no name, so the lookup returns Unknown and writes an error line to the
		// host log.
		Assert.Equal("Unknown", T.get_SceneName(7));
		Assert.Contains("Error: SceneName of 7 requested, not found!", Host.log);
	}

	[Fact]
	public void TitleStreetScrollsHousesAndGroundUntilTheEndHouseReachesTheMiddle()
	{
		GameObject houses = null, endHouse = null, lights = null;
		GroundTextureScroller ground = null;
		// The prefab is built before the scene, so the spawner can be given houses of length 4.
		HouseInfo housePrefab = Host.BuildPrefab("House", g => g.AddComponent<HouseInfo>().lengthOfHouse = 4f).GetComponent<HouseInfo>();
		Host.Build(() =>
		{
			var camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0f, 0f, -10f);
			camera.AddComponent<Camera>();

			var street = new GameObject("TitleStreet");
			var start = ChildAt(street, "Start", new Vector3(30f, 0f, 0f));
			var end = ChildAt(street, "End", new Vector3(-30f, 0f, 0f));

			houses = new GameObject("Houses");
			houses.transform.parent = street.transform;
			endHouse = ChildAt(houses, "EndHouse", new Vector3(40f, 0f, 0f));
			lights = new GameObject("Lights");
			lights.transform.parent = endHouse.transform;
			var endInfo = endHouse.AddComponent<HouseInfo>();
			endInfo.objectToTurnOnWhenGameStart = lights;
			lights.SetActive(false);
			var spawner = houses.AddComponent<RandomHouse>();
			spawner.housePrefabs = new[] { housePrefab };
			spawner.timeBetweenHouseSpawns = 1f;
			// A negative speed moves houses left at 10 units a second: the end house goes from x =
			// 40 to 30 in the first second and reaches 40 − 10 × 2.5 = 15 at 2.5 s.
			spawner.speedOfHouses = -10;
			spawner.startPoint = start.transform;
			spawner.endPoint = end.transform;
			spawner.startingHouses = new[] { endInfo };

			ground = Drawn("Ground", street.transform).AddComponent<GroundTextureScroller>();

			var trigger = new GameObject("MenuTrigger");
			trigger.transform.parent = street.transform;
			var menu = trigger.AddComponent<IntroMenuTrigger>();
			menu.houseControllers = new[] { spawner };
			menu.allScrollers = new[] { ground };
			menu.endHouse = endInfo;
			menu.objectsThatActivate = new GameObject[0];
		});
		// The material is fetched once, after building, so the later asserts compare offsets on
		// that same instance.
		Material groundMaterial = ground.renderer.material;

		Host.Run(60);   // 1 s: the ground scrolls at 0.5 a second, the end house moved 10 left
		Assert.Equal(0.5f, groundMaterial.mainTextureOffset.x, 2);
		Assert.Equal(30f, endHouse.transform.position.x, 0);
		Assert.False(lights.activeSelf);

		Host.Run(60);   // 2 s: a house was spawned at the start point and is on its way left
		HouseInfo[] all = houses.GetComponentsInChildren<HouseInfo>();
		Assert.True(all.Length >= 2, "houses: " + all.Length);
		// The end house is near 20 by now, and a house spawned at the start point (x = 30) has
		// moved left since, so every house is left of 30.
		Assert.All(all, h => Assert.True(h.transform.position.x < 30f));

		Host.Run(60);   // 3 s: the end house crossed x = 15 near 2.5 s, and the street stopped there
		float x = endHouse.transform.position.x;
		Assert.InRange(x, 14f, 15f);
		Assert.True(lights.activeSelf);
		// The values at 3 s are kept so that one more second of frames can show that position,
		// ground offset and house count no longer change.
		Vector2 offset = groundMaterial.mainTextureOffset;
		int count = houses.GetComponentsInChildren<HouseInfo>().Length;
		Host.Run(60);
		Assert.Equal(x, endHouse.transform.position.x);
		Assert.Equal(offset, groundMaterial.mainTextureOffset);
		Assert.Equal(count, houses.GetComponentsInChildren<HouseInfo>().Length);
	}

	[Fact]
	public void MapShaderLinkSetsXDisplacementFromTheViewportPosition()
	{
		GameObject marker = null;
		Material map = null;
		Host.Build(() =>
		{
			var cameraObject = new GameObject("MapCamera");
			cameraObject.transform.position = new Vector3(0f, 0f, -10f);
			var camera = cameraObject.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 5f;
			marker = new GameObject("PlayerMarker");
			marker.transform.position = new Vector3(2f, 1f, 0f);
			var quad = Drawn("MapQuad", null);
			var link = quad.AddComponent<MapShaderLink>();
			link.positionTransform = marker.transform;
			link.targetCamera = camera;
			link.targetRenderer = quad.GetComponent<MeshRenderer>();
			map = quad.renderer.material;
		});

		Host.Step();    // 2 units right of centre on a 10-unit-high view: 0.2 of its height
		Assert.Equal(0.2f, map.GetFloat("_XDisplacement"), 4);
		// The marker's y of 1 played no part; only x counts, and −3 over the 10-unit view height
		// gives −0.3.
		marker.transform.position = new Vector3(-3f, 0f, 0f);
		Host.Step();
		Assert.Equal(-0.3f, map.GetFloat("_XDisplacement"), 4);
	}
}
