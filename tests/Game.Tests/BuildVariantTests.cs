/*
 * Tests build-variant filtering on the full PC build named by the config asset: BuildConfig's
 * derived flags, objects removed by content and hardware filters, console-only objects and
 * per-platform textures. Filters are flag sets, and an object goes when either of its sets leaves
 * out the running build.
 */
using UnityEngine;
using Xunit;

/// Issue 21: the build variants, on the full PC build the config asset names.
public class BuildVariantTests : World
{
	static GameObject Filtered(string name, Transform parent, ContentMode content, HardwareMode hardware)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		var filter = g.AddComponent<BuildSpecificObject>();
		filter.contentModeFilter = content;
		filter.hardwareModeFilter = hardware;
		return g;
	}

	[Fact]
	public void BuildConfigReadsTheContentModeFromItsAssetAndDerivesDemoAndTesting()
	{
		Assert.Equal(ContentMode.FullVersion, BuildConfig.contentMode);
		Assert.False(BuildConfig.demo);
		Assert.False(BuildConfig.testing);

		// The derived flags follow a newly set contentMode at once, with no frame run.
		BuildConfig.contentMode = ContentMode.DemoForExpo;
		Assert.True(BuildConfig.demo);
		BuildConfig.contentMode = ContentMode.Alpha;
		Assert.False(BuildConfig.demo);
		Assert.True(BuildConfig.testing);
	}

	[Fact]
	public void BuildSpecificObjectRemovesObjectsWhoseContentOrHardwareFilterExcludesTheBuild()
	{
		GameObject kept = null, demoOnly = null, demoChild = null, consoleOnly = null;
		Host.Build(() =>
		{
			kept = Filtered("FullGame", null, ContentMode.FullVersion | ContentMode.Alpha, HardwareMode.PC | HardwareMode.WiiU);
			demoOnly = Filtered("DemoSign", null, ContentMode.DemoForHome | ContentMode.DemoForExpo, BuildConfig.allHardwareModes);
			demoChild = new GameObject("DemoSignText");
			demoChild.transform.parent = demoOnly.transform;
			consoleOnly = Filtered("WiiUHint", null, ContentMode.FullVersion, HardwareMode.WiiU);
		});
		// Awake has judged them; the objects go at the end of the frame.
		Assert.True(BuildSpecificObject.IsTerminalInHierarchy(demoChild.transform));
		// The child of an excluded object counts as terminal, while the object that passes both
		// filters does not.
		Assert.False(BuildSpecificObject.IsTerminalInHierarchy(kept.transform));

		// On the full PC build, the demo sign fails the content filter and takes its child with
		// it, and the WiiU hint fails the hardware filter.
		Host.Step();
		Assert.True(kept);
		Assert.False(demoOnly);
		Assert.False(demoChild);
		Assert.False(consoleOnly);
	}

	[Fact]
	public void OnlyOnConsoleRemovesItsObjectOnPC()
	{
		GameObject hint = null;
		Host.Build(() => { hint = new GameObject("ConsoleHint"); hint.AddComponent<OnlyOnConsole>(); });
		Host.Step();
		Assert.False(hint);
	}

	[Fact]
	public void PlatformCorrectTextureGivesAPopupElementThePCTexture()
	{
		Texture2D pc = new Texture2D(64, 32), nintendo = new Texture2D(32, 32);
		GUITexture shown = null;
		Host.Build(() =>
		{
			new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			var g = new GameObject("GlovePopup");
			shown = g.AddComponent<GUITexture>();
			var element = g.AddComponent<PopupElement>();
			element.platTexture = new PlatformCorrectTexture { pcTexture = pc, nintendoTexture = nintendo };
		});
		Host.Step();
		// Assert.Same checks for the very texture object, so this shows the 64×32 PC texture was
		// chosen over the Nintendo one.
		Assert.Same(pc, shown.texture);
	}
}
