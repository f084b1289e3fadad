/*
 * Builds light areas and compounds, lightning, rain areas, random flashes with thunder, and faders
 * the way a level places them, then runs frames through the host and checks the lights,
 * intensities, sprites, materials and sounds that result. The light-area tests walk a spawned
 * player with WalkTo along ground 60 wide whose top is at y 0; the other tests move objects by
 * their transforms or call fade methods directly. Timings are read at 60 frames a second, so 30
 * frames are half a second.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// Issue 20: the lights and weather a level places (light areas and their dimmable lights,
/// lightning, rain areas, random flashes with thunder, faders), built as a scene holds them and
/// run through the host loop.
public class LightWeatherTests : World
{
	static GameObject Area(GameObject parent, string name, float x, float width)
	{
		// A trigger 4 high standing on y 0 (its centre is at y 2); a width of 2 at x 4 spans x 3
		// to 5.
		return BoxAt(parent, name, new Vector3(x, 2f, 0f), new Vector3(width, 4f, 2f), true);
	}

	static Light Lamp(GameObject parent, string name)
	{
		// Each lamp is a Light with a DimmableLight that moves it between intensities 0.5 and 1.5
		// over half a second.
		var light = ChildAt(parent, name, Vector3.zero).AddComponent<Light>();
		var dimmable = light.gameObject.AddComponent<DimmableLight>();
		dimmable.maxIntensity = 1.5f;
		dimmable.minIntensity = 0.5f;
		dimmable.dimTime = 0.5f;
		return light;
	}

	/// Holds the right key until the player's x passes x, or until.
	static void WalkTo(Player player, float x, System.Func<bool> until = null)
	{
		Host.Press(KeyCode.D);
		// Capped at 600 steps, about 10 s, so a player that never reaches x cannot hang the test;
		// the key is released either way.
		for (int i = 0; i < 600 && player.transform.position.x < x && (until == null || !until()); i++)
			Host.Step();
		Host.Release(KeyCode.D);
	}

	[Fact]
	public void ALightAreaAndALightAreaCompoundDimTheirLightsUpWhileThePlayerIsInAndDownAfter()
	{
		PlayerPrefab();
		Light lamp = null, hallLamp = null;
		Player player = null;
		Host.Build(() => {
			var root = new GameObject("Scene");
			var ground = ChildAt(root, "Ground", new Vector3(0f, -0.5f, 0f));
			ground.AddComponent<BoxCollider>().size = new Vector3(60f, 1f, 2f);
			// The lamp area spans x 3 to 5; the hall's West and East parts span 9 to 11 and 11 to
			// 13, meeting at 11.
			var lampArea = Area(root, "LampArea", 4f, 2f);
			lampArea.AddComponent<LightArea>();
			lamp = Lamp(lampArea, "Lamp");
			// The test expects a LightManager on the area once LightArea is added, and registers
			// the lamp with it.
			lampArea.GetComponent<LightManager>().lights.Add(lamp.GetComponent<DimmableLight>());
			var hall = ChildAt(root, "Hall", Vector3.zero);
			hall.AddComponent<LightAreaCompound>();
			Area(hall, "West", 10f, 2f).AddComponent<BasicPlayerArea>();
			Area(hall, "East", 12f, 2f).AddComponent<BasicPlayerArea>();
			hallLamp = Lamp(hall, "HallLamp");
			hall.GetComponent<LightManager>().lights.Add(hallLamp.GetComponent<DimmableLight>());
			player = SpawnPlayer(0f);
		});
		Host.Run(20);
		// With no player in the area, the lamp is off at its minimum.
		Assert.False(lamp.enabled);
		Assert.Equal(0.5f, lamp.intensity, 3);

		// The walk stops as soon as the lamp comes on, which happens with the player's x between
		// 2.5 and 3, before its centre passes the edge at 3.
		WalkTo(player, 4f, () => lamp.enabled);   // into the lamp's area
		Assert.InRange(player.transform.position.x, 2.5f, 3f);
		Host.Run(15);              // a quarter second into the half-second fade
		// Halfway through the fade from 0.5 to 1.5 the intensity is 1.0; the range allows a frame
		// or so either way.
		Assert.InRange(lamp.intensity, 0.8f, 1.2f);
		Host.Run(20);
		Assert.Equal(1.5f, lamp.intensity, 3);

		WalkTo(player, 10f);       // out of it, into the hall's west part
		Assert.True(hallLamp.enabled);
		Host.Run(40);
		// Once the player has left, the lamp dims back and turns off.
		Assert.False(lamp.enabled);
		Assert.Equal(0.5f, lamp.intensity, 3);
		Assert.Equal(1.5f, hallLamp.intensity, 3);

		WalkTo(player, 12f);       // on into the east part: still in the hall
		// Crossing from West to East at x 11 does not dim the hall lamp, since the compound still
		// counts the player.
		Host.Run(40);
		Assert.True(hallLamp.enabled);
		Assert.Equal(1.5f, hallLamp.intensity, 3);

		// x 16 is past the East part's edge at 13.
		WalkTo(player, 16f);       // out of the hall
		Host.Run(40);
		Assert.False(hallLamp.enabled);
		Assert.Equal(0.5f, hallLamp.intensity, 3);
	}

	[Fact]
	public void DisablingAnAreaOfALightAreaCompoundWithThePlayerInItDimsTheCompoundsLights()
	{
		PlayerPrefab();
		Light hallLamp = null;
		BasicPlayerArea west = null;
		Player player = null;
		Host.Build(() => {
			var root = new GameObject("Scene");
			ChildAt(root, "Ground", new Vector3(0f, -0.5f, 0f)).AddComponent<BoxCollider>().size = new Vector3(60f, 1f, 2f);
			var hall = ChildAt(root, "Hall", Vector3.zero);
			hall.AddComponent<LightAreaCompound>();
			// Here the hall has only this part, spanning x 3 to 5.
			west = Area(hall, "West", 4f, 2f).AddComponent<BasicPlayerArea>();
			hallLamp = Lamp(hall, "HallLamp");
			hall.GetComponent<LightManager>().lights.Add(hallLamp.GetComponent<DimmableLight>());
			player = SpawnPlayer(0f);
		});
		Host.Run(20);
		WalkTo(player, 4f, () => hallLamp.enabled);
		Host.Run(40);
		Assert.Equal(1.5f, hallLamp.intensity, 3);

		west.enabled = false;      // its player no longer counts in the hall
		Host.Run(40);
		// The lamp dims and turns off even though the player has not moved.
		Assert.False(hallLamp.enabled);
		Assert.Equal(0.5f, hallLamp.intensity, 3);
	}

	static Lightning BoltPrefab(string name)
	{
		// Each prefab is a white additive mesh with a StartPointMiddle half a unit below it,
		// assigned to its Lightning.
		GameObject prefab = Host.BuildPrefab(name, go => {
			go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Particles/Additive")) { color = Color.white };
			var start = Child(go, "StartPointMiddle", new Vector3(0f, -0.5f, 0f));
			go.AddComponent<Lightning>().startPointMiddle = start.transform;
		});
		return prefab.GetComponent<Lightning>();
	}

	static Lightning[] Bolts()
	{
		// Counts every live Lightning, so each block of a bolt counts separately.
		return Object.FindObjectsOfType(typeof(Lightning)).Cast<Lightning>().ToArray();
	}

	[Fact]
	public void ALightningManagerStrikesABoltOfItsBlocksWithItsSoundAfterItsWaitRemovesItAndStrikesAgain()
	{
		LightningManager manager = null;
		Host.Build(() => {
			var g = new GameObject("Lightning");
			g.transform.position = new Vector3(0f, 10f, 0f);
			var source = g.AddComponent<AudioSource>();
			source.playOnAwake = false;
			source.clip = new AudioClip("thunder", 2f);
			manager = g.AddComponent<LightningManager>();
			manager.regularLightning = new[] { BoltPrefab("Bolt") };
			manager.forkedLightning = new[] { BoltPrefab("Fork") };
			manager.forkFrequency = 0;
			manager.maxNumberOfBlocks = 10;
			// Minimum and maximum waits are both 1 s, so the strike time is fixed: at 55 frames
			// (0.92 s) there is none, and at 65 frames (1.08 s) there is one.
			manager.minTimeBetweenLightning = 1f;
			manager.maxTimeBetweenLightning = 1f;
		});
		Host.Run(55);
		Assert.Empty(Bolts());

		Host.Run(10);              // 1.08 s: struck
		Lightning[] bolt = Bolts();
		// Ten blocks: one root at the manager's position and nine more parented to it.
		Assert.Equal(10, bolt.Length);
		Transform first = bolt.Single(b => b.transform.parent == null).transform;
		Assert.All(bolt, b => Assert.True(b.transform == first || b.transform.parent == first));
		Assert.Equal(new Vector3(0f, 10f, 0f), first.position);
		// The manager's thunder source plays with the strike.
		Assert.True(manager.audio.isPlaying);
		Assert.InRange(first.renderer.material.color.a, 0.5f, 0.95f);   // fading

		Host.Run(25);              // 0.4 s on: gone
		Assert.Empty(Bolts());
		// The next strike, again of ten blocks, comes within the following second.
		Host.Run(60);              // a second later: the next strike
		Assert.Equal(10, Bolts().Length);
	}

	[Fact]
	public void ARainyAreaCompoundShowsARainyAnimationInsideAnyOfItsPartsAndHidesItOnceOutOfAll()
	{
		exSprite rain = null;
		Host.Build(() => {
			var compound = new GameObject("Rain");
			compound.AddComponent<RainyAreaCompound>().mode = RainyAreaMode.Graphical;
			Area(compound, "West", 0f, 4f).AddComponent<BasicRainyArea>();
			Area(compound, "East", 4f, 4f).AddComponent<BasicRainyArea>();
			// The drops start at x -6, outside both parts (West spans -2 to 2, East spans 2 to 6);
			// the kinematic body lets the collider, moved by its transform, raise trigger events.
			var drops = ChildAt(null, "Drops", new Vector3(-6f, 2f, 0f));
			drops.AddComponent<BoxCollider>();
			drops.AddComponent<Rigidbody>().isKinematic = true;
			rain = drops.AddComponent<exSprite>();
			// It starts hidden, so any showing comes from the compound.
			rain.enabled = false;
			drops.AddComponent<RainyAnimation>();
		});
		Host.Run(2);
		Assert.False(rain.enabled);

		rain.transform.position = new Vector3(0f, 2f, 0f);
		Host.Run(2);
		Assert.True(rain.enabled);
		rain.transform.position = new Vector3(4f, 2f, 0f);   // over into the east part
		// Crossing the shared edge at 2 keeps the rain shown, since the compound still counts it
		// as inside.
		Host.Run(12);
		Assert.True(rain.enabled);
		// x 10 is outside every part, so the rain is hidden.
		rain.transform.position = new Vector3(10f, 2f, 0f);
		Host.Run(12);
		Assert.False(rain.enabled);
	}

	[Fact]
	public void ARandomPlayAnimationPlaysAfterARandomWaitWithThunderThenOnceDeactivatesOrElseRepeats()
	{
		SoundConfig.config.nature.thunder.sound = new AudioClip("nature_thunder", 2f);
		Animation once = null, again = null;
		Host.Build(() => {
			once = Flash("Once", true);
			again = Flash("Again", false);
		});
		int onceAt = -1, starts = 0;
		bool wasPlaying = false;
		for (int frame = 1; frame <= 160; frame++)   // 2.67 s
		{
			Host.Step();
			if (onceAt < 0 && once.isPlaying)
			{
				onceAt = frame;
				// The thunder plays on one of the object's sources in the same frame the flash
				// starts.
				Assert.Contains(once.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "nature_thunder");
			}
			// Counts each frame in which the animation goes from not playing to playing.
			if (again.isPlaying && !wasPlaying) starts++;
			wasPlaying = again.isPlaying;
		}
		Assert.InRange(onceAt, 60, 121);  // between 1 and 2 s
		Assert.False(once.gameObject.activeSelf);   // gone once its clip played
		Assert.Equal(2, starts);            // at 1 s and 2 s, each with its thunder
		// Each thunder clip lasts 2 s, so the ones started at about 1 s and 2 s are both still
		// playing at 2.67 s.
		Assert.Equal(2, again.GetComponents<AudioSource>().Count(s => s.isPlaying && s.clip.name == "nature_thunder"));
	}

	static Animation Flash(string name, bool fireOnce)
	{
		var g = new GameObject(name);
		var animation = g.AddComponent<Animation>();
		// Not played on its own, so only RandomPlayAnimation starts it; the clip is set as the
		// default so a plain Play finds it.
		animation.playAutomatically = false;
		animation.AddClip(new AnimationClip("flash", 0.5f), "flash");
		animation.clip = animation["flash"].clip;
		g.AddComponent<AudioSourcePool>();
		var random = g.AddComponent<RandomPlayAnimation>();
		random.fireOnce = fireOnce;
		random.minimumWaitTime = 1f;
		// The flash that fires once waits 1 to 2 s; the repeating one waits exactly 1 s each time.
		random.maximumWaitTime = fireOnce ? 2f : 1f;
		g.AddComponent<RandomPlayAnimationThunder>();
		return animation;
	}

	[Fact]
	public void AMaterialFaderSetsTheAlphaOfEveryMaterialUnderItsObjectToItsOwnCopies()
	{
		var shared = new Material(Shader.Find("Transparent/Diffuse")) { color = Color.white };
		MaterialFader fader = null;
		Renderer[] parts = null;
		Host.Build(() => {
			var g = new GameObject("Sign");
			parts = new Renderer[] {
				ChildAt(g, "Board", Vector3.zero).AddComponent<MeshRenderer>(),
				ChildAt(g, "Letters", Vector3.zero).AddComponent<MeshRenderer>(),
			};
			// Both renderers start out sharing one material.
			foreach (Renderer r in parts) r.sharedMaterial = shared;
			fader = g.AddComponent<MaterialFader>();
		});
		// A step before alpha is set lets the fader set itself up.
		Host.Step();
		fader.alpha = 0.25f;
		Host.Step();
		Assert.All(parts, r => Assert.Equal(0.25f, r.sharedMaterial.color.a, 3));
		// Each renderer's material now has alpha 0.25 while the shared one stays at 1, so the
		// fader wrote to copies.
		Assert.Equal(1f, shared.color.a);
	}

	[Fact]
	public void AFadeInTintModeFadesUpToItsMaterialsAlphaThenFadesOutAndDestroysItsObject()
	{
		Fade fade = null;
		Host.Build(() => {
			var g = new GameObject("Glow");
			var material = new Material(Shader.Find("Particles/Additive"));
			// The tint's alpha of 0.8 is the fade-in target; its green of 0.5 is there to check
			// that only alpha changes.
			material.SetColor("_TintColor", new Color(1f, 0.5f, 0.2f, 0.8f));
			g.AddComponent<MeshRenderer>().material = material;
			fade = g.AddComponent<Fade>();
			fade.mode = FadeMode.TintColor;
			fade.startAsZeroAlpha = true;
		});
		Host.Step();
		// Taken after the first step, which has already set the tint's alpha to zero.
		Material shown = fade.renderer.material;
		Assert.Equal(0f, shown.GetColor("_TintColor").a);

		fade.FadeInn(1f);
		Host.Run(30);
		// After FadeInn(1f) the alpha rises by about 1 a second: it is 0.5 after half a second and
		// stops at 0.8 at 0.8 s.
		Assert.Equal(0.5f, shown.GetColor("_TintColor").a, 1);
		Host.Run(30);              // stopped at the material's 0.8
		Assert.InRange(shown.GetColor("_TintColor").a, 0.8f, 0.82f);
		Assert.Equal(0.5f, shown.GetColor("_TintColor").g, 3);

		fade.FadeOutAndDestroy();
		Host.Run(30);
		// Half a second after the fade-out starts from 0.8, the alpha is about 0.5 lower; by one
		// second the object is destroyed, which converts to false.
		Assert.InRange(shown.GetColor("_TintColor").a, 0.25f, 0.35f);
		Host.Run(30);
		Assert.False(fade);
	}

	[Fact]
	public void AFadeOutOfAVisibleObjectLowersItsAlphaFromWhereItIs()
	{
		Fade fade = null;
		Host.Build(() => {
			var g = new GameObject("Sign");
			g.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse")) { color = Color.white };
			fade = g.AddComponent<Fade>();
		});
		// One step first, so the fade starts from the object's full alpha of 1.
		Host.Step();

		fade.FadeOut();
		Host.Run(30);              // half a second at 0.5 a second
		Assert.InRange(fade.renderer.material.color.a, 0.7f, 0.8f);
	}

	[Fact]
	public void ActiveWhenParentRendersTurnsItsChildrenOffAndOnWithItsParentsRenderer()
	{
		Renderer parent = null;
		GameObject[] children = null;
		Host.Build(() => {
			var g = new GameObject("Machine");
			parent = g.AddComponent<MeshRenderer>();
			var holder = ChildAt(g, "Lights", Vector3.zero);
			// The component sits on the holder, and the checks look only at the holder's children.
			holder.AddComponent<ActiveWhenParentRenders>();
			children = new[] { ChildAt(holder, "Red", Vector3.zero), ChildAt(holder, "Green", Vector3.zero) };
		});
		Host.Step();
		Assert.All(children, c => Assert.True(c.activeSelf));

		// Turning the parent's renderer off deactivates the children by the next step, and turning
		// it on brings them back.
		parent.enabled = false;
		Host.Step();
		Assert.All(children, c => Assert.False(c.activeSelf));
		parent.enabled = true;
		Host.Step();
		Assert.All(children, c => Assert.True(c.activeSelf));
	}
}
