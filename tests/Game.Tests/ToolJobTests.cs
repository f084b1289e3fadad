/*
 * Tests editor-time and on-demand tools by building their objects inside Host.Build, then
 * advancing the world with Host.Step or Host.Run and checking the resulting components, materials
 * and textures. The Textured and Field helpers give renderers chosen materials, so a test can tell
 * whether a tool kept the shared material or swapped in its own copy. EditorAwake replays the
 * FieldScale calls in a fixed order. Each test starts from the fresh world and save folder that
 * the World base class sets up.
 */
using UnityEngine;
using Xunit;

/// Issue 21: tools that run in the editor or on demand. Editor-time ones are called as the editor
/// calls them, on objects built as a scene holds them.
public class ToolJobTests : World
{
	/// <summary>
	/// Gives the renderer the material as its sharedMaterial, so identity checks later show whether
	/// a tool replaced it.
	/// </summary>
	static GameObject Textured(string name, Material material)
	{
		var g = new GameObject(name);
		g.AddComponent<MeshRenderer>().sharedMaterial = material;
		return g;
	}

	/// A field with one ring and one swirl, both on the given materials.
	static FieldScale Field(Vector3 scale, Material ring, Material swirl)
	{
		// Assigned inside the lambda and read only after Host.Build has returned.
		FieldScale field = null;
		Host.Build(() =>
		{
			var g = new GameObject("Field");
			g.transform.localScale = scale;
			field = g.AddComponent<FieldScale>();
			field.rings = new[] { Textured("Ring", ring) };
			field.swirls = new[] { Textured("Swirl", swirl) };
		});
		return field;
	}

	/// What FieldScale.Awake does in the editor (the stand-in is always playing).
	static void EditorAwake(FieldScale field)
	{
		// The materials are duplicated before the caches are rebuilt and the tiling is applied;
		// the tests rely on this order.
		field.DuplicateMaterials();
		field.RebuildRingMaterialCaches();
		field.RebuildSwirlMaterialCaches();
		field.UpdateMaterials();
	}

	/// <summary>
	/// Reads whatever material the renderer holds now, which may be a tool's copy rather than the
	/// one the test passed in.
	/// </summary>
	static Vector2 Tiling(GameObject g) { return g.renderer.sharedMaterial.mainTextureScale; }

	[Fact]
	public void FieldScaleTilesEachFieldsOwnRingMaterialByItsScale()
	{
		var shared = new Material(Shader.Find("Particles/Additive"));
		// Both fields' rings start on one shared material, while each swirl gets its own copy.
		FieldScale wide = Field(new Vector3(4f, 2f, 1f), shared, new Material(shared));
		FieldScale unit = Field(Vector3.one, shared, new Material(shared));
		foreach (FieldScale f in new[] { wide, unit })
		{
			f.ringsXTiling = FieldTiling.Proportional;
			f.ringsYTiling = FieldTiling.InverseProportional;
			f.ringsMultiFactor = new Vector2(1f, 3f);
		}
		EditorAwake(wide);
		EditorAwake(unit);

		// The wide field is x-proportional, 4 * 1 = 4, and y-inverse, 3 / 2 = 1.5; the unit field
		// keeps the factors (1, 3).
		Assert.Equal(new Vector2(4f, 1.5f), Tiling(wide.rings[0]));
		Assert.Equal(new Vector2(1f, 3f), Tiling(unit.rings[0]));
		// Although the rings started on one material, each field ends up with a material of its
		// own.
		Assert.NotSame(wide.rings[0].renderer.sharedMaterial, unit.rings[0].renderer.sharedMaterial);

		wide.transform.localScale = new Vector3(2f, 2f, 1f);
		// After rescaling to x 2, x tiling becomes 2 * 1 = 2, and y stays at 3 / 2 = 1.5.
		wide.RebuildFromLocalScale();
		Assert.Equal(new Vector2(2f, 1.5f), Tiling(wide.rings[0]));
	}

	[Fact]
	public void FieldScaleSwirlYTilingFollowsTheScaleOnEveryRefresh()
	{
		var material = new Material(Shader.Find("Particles/Additive"));
		// Here the swirl holds the passed material, and tiling follows the y scale of 2.
		FieldScale field = Field(new Vector3(1f, 2f, 1f), new Material(material), material);
		field.swirlsYTiling = FieldTiling.Proportional;
		EditorAwake(field);
		Assert.Equal(2f, Tiling(field.swirls[0]).y);
		field.RebuildFromLocalScale();
		// A second refresh must give 2 again, not 2 * 2.
		Assert.Equal(2f, Tiling(field.swirls[0]).y);
	}

	[Fact]
	public void SquareGlowDrawsACoreAndFalloffStretchedToAWideParent()
	{
		SquareGlow glow = null;
		Host.Build(() =>
		{
			var parent = new GameObject("Box");
			parent.transform.localScale = new Vector3(3f, 1f, 1f);
			var g = new GameObject("Glow");
			g.transform.parent = parent.transform;
			glow = g.AddComponent<SquareGlow>();
		});

		Texture2D texture = glow.GenerateTexture();
		// 64 px stretched by 1 + 0.0625 * (3 - 1), rounded to even; the glow's scale matches.
		Assert.Equal(72, texture.width);
		Assert.Equal(64, texture.height);
		Assert.Equal(new Vector3(6f, 16f, 16f), glow.transform.localScale);
		// Pixel (36, 32) is the centre of the 72 x 64 texture and must be fully opaque. Pixel (29,
		// 32) lies toward the left edge and is weaker, the corners weaker still but not zero, and
		// opposite corners match.
		Assert.Equal(1f, texture.GetPixel(36, 32).a);
		float corner = texture.GetPixel(0, 0).a, edge = texture.GetPixel(29, 32).a;
		Assert.InRange(corner, 0.001f, edge - 0.1f);
		Assert.InRange(edge, 0.5f, 1.01f);
		Assert.Equal(corner, texture.GetPixel(71, 63).a);
	}

	[Fact]
	public void FrameInterpolationSamplesTrimCentresAndSizesBetweenFrames()
	{
		var atlas = ScriptableObject.CreateInstance<exAtlas>();
		// Frame 0 fills its 10 x 10 image, while frame 1 is trimmed to 6 x 4 starting at (4, 0).
		atlas.elements = new[]
		{
			new exAtlas.Element { trimRect = new Rect(0, 0, 10, 10), originalWidth = 10, originalHeight = 10 },
			new exAtlas.Element { trimRect = new Rect(4, 0, 6, 4), originalWidth = 10, originalHeight = 10 },
		};
		var clip = new exSpriteAnimClip { name = "walk" };
		clip.AddFrame(atlas, 0, 0.0625f);
		clip.AddFrame(atlas, 1, 0.0625f);

		// The expected values trace as follows. Sizes are trim sizes times 2: 20 x 20, then 12 x
		// 8. Positions add (1, 0) to the doubled centre shift: (2, 3) * 2 + (1, 0) = (5, 6). The
		// middle sample falls halfway: (3, 3) and (16, 14).
		var curves = new FrameInterpolation(new exSpriteAnimState(clip), 0.03125f, new Vector2(2f, 2f), new Vector2(1f, 0f));
		var positions = new System.Collections.Generic.List<Vector2>();
		var sizes = new System.Collections.Generic.List<Vector2>();
		while (curves.MoveNext())
		{
			positions.Add(curves.GetPosition());
			sizes.Add(curves.GetSize());
		}
		// Frame 1's trim centre lies (2, 3) off the image centre (y up); each frame holds at its middle.
		Assert.Equal(new[] { new Vector2(1, 0), new Vector2(1, 0), new Vector2(3, 3), new Vector2(5, 6), new Vector2(5, 6) }, positions);
		Assert.Equal(new[] { new Vector2(20, 20), new Vector2(20, 20), new Vector2(16, 14), new Vector2(12, 8), new Vector2(12, 8) }, sizes);
	}

	[Fact]
	public void EditorAudioSourcePlaysAClipHiddenAndRemovesItselfWhenItEnds()
	{
		EditorAudioSource player = null;
		Host.Build(() => player = new GameObject("Preview").AddComponent<EditorAudioSource>());
		player.Play(new AudioClip("preview", 0.5f));
		Host.Step();
		Assert.Equal(HideFlags.HideAndDontSave, player.gameObject.hideFlags);
		Assert.True(player.audio.isPlaying);

		// Thirty-six frames run past the end of the 0.5 s clip.
		Host.Run(36);
		// A destroyed component converts to false through UnityEngine.Object's bool operator.
		Assert.False(player);
	}

	[Fact]
	public void EditorLightIsSwitchedOffInPlay()
	{
		Light light = null;
		Host.Build(() =>
		{
			var g = new GameObject("EditorLight");
			light = g.AddComponent<Light>();
			g.AddComponent<EditorLight>();
		});
		Assert.True(light.enabled);
		// The light stays on after Build and is switched off only once a frame has stepped.
		Host.Step();
		Assert.False(light.enabled);
	}

	[Fact]
	public void Perspective2DSortModeSortsItsCameraOrthographically()
	{
		Camera camera = null;
		Host.Build(() => camera = new GameObject("Camera").AddComponent<Perspective2DSortMode>().camera);
		Assert.Equal(TransparencySortMode.Orthographic, camera.transparencySortMode);
	}

	[Fact]
	public void PersistentInGameTimeDetachesAndMarksItsObjectUnsaved()
	{
		GameObject timer = null;
		Host.Build(() =>
		{
			timer = new GameObject("InGameTime");
			timer.transform.parent = new GameObject("Scene").transform;
			timer.AddComponent<PersistentInGameTime>();
		});
		// Checked straight after Build, with no frame step.
		Assert.Null(timer.transform.parent);
		Assert.Equal("DontSave", timer.tag);
		Assert.Equal(HideFlags.DontSave | HideFlags.NotEditable, timer.hideFlags);
		Assert.True(timer.GetComponent<PersistentInGameTime>().spent);
	}

	[Fact]
	public void PrefabLoaderSwapsItselfForAFreshPrefabCopyAtItsPose()
	{
		GameObject prefab = Host.BuildPrefab("Lamp", g => g.AddComponent<BoxCollider>());
		GameObject placeholder = null;
		Host.Build(() =>
		{
			placeholder = new GameObject("LampLoader");
			placeholder.transform.position = new Vector3(3f, 4f, 0f);
			placeholder.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
			placeholder.AddComponent<PrefabLoader>().prefab = prefab;
		});
		Host.Step();
		Assert.False(placeholder);
		// Instantiate appends "(Clone)" to the prefab's name.
		GameObject lamp = GameObject.Find("Lamp(Clone)");
		Assert.NotNull(lamp);
		Assert.Equal(new Vector3(3f, 4f, 0f), lamp.transform.position);
		// Compared to 3 decimal places because the angle comes back from a quaternion.
		Assert.Equal(90f, lamp.transform.eulerAngles.z, 3);
	}

	[Fact]
	public void RenderQueueDeltaShiftsItsOwnMaterialCopyAndFreesItOnDestroy()
	{
		var shared = new Material(Shader.Find("Transparent/Diffuse")) { renderQueue = 3000 };
		Renderer renderer = null;
		Host.Build(() =>
		{
			var g = Textured("Foreground", shared);
			renderer = g.renderer;
			g.AddComponent<RenderQueueDelta>().delta = 5;
		});
		// After Build, the renderer holds a copy, and the shared material keeps its queue for any
		// other users.
		Material copy = renderer.sharedMaterial;
		Assert.NotSame(shared, copy);
		Assert.Equal(3005, copy.renderQueue);
		Assert.Equal(3000, shared.renderQueue);

		Object.Destroy(renderer.gameObject);
		// Destroy takes effect on the next frame, so a step is needed before the copy reads as
		// freed.
		Host.Step();
		Assert.False(copy);
		Assert.True(shared);
	}
}
