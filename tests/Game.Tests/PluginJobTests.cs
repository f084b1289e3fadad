using UnityEngine;
using Xunit;

/// Issue 5: the game's classes that stand on ex2D's sprite animation and the image effects.
public class PluginJobTests : World
{
	/// A clip of <paramref name="frames"/> frames, 0.1 s each.
	static exSpriteAnimClip Clip(string name, int frames)
	{
		var clip = new exSpriteAnimClip { name = name };
		for (int i = 0; i < frames; i++) clip.AddFrame(null, i, 0.1f);
		return clip;
	}

	[Fact]
	public void ChargeImpactPlaysItsImpactClipAndDestroysItselfWhenItEnds()
	{
		GameObject impact = null;
		exSpriteAnimation sprite = null;
		Host.Build(() =>
		{
			impact = new GameObject("ChargeImpact");
			sprite = impact.AddComponent<exSpriteAnimation>();
			sprite.defaultAnimation = Clip("idle", 2);
			sprite.defaultAnimation.wrapMode = WrapMode.Loop;
			sprite.animations.Add(sprite.defaultAnimation);
			sprite.animations.Add(Clip("impact", 3));
			impact.AddComponent<ChargeImpact>();
		});

		Host.Step();
		Assert.True(sprite.IsPlaying("impact"));
		Host.Run(15);   // 0.27 s into the 0.3 s clip
		Assert.True(impact);
		Host.Run(4);    // 0.33 s: the clip ended
		Assert.False(impact);
	}

	[Fact]
	public void TrollSparkSelfDestructLivesOnePlayOfItsDefaultClip()
	{
		GameObject spark = null;
		exSpriteAnimation sprite = null;
		Host.Build(() =>
		{
			spark = new GameObject("TrollSpark");
			sprite = spark.AddComponent<exSpriteAnimation>();
			sprite.defaultAnimation = Clip("spark", 5);
			spark.AddComponent<TrollSparkSelfDestruct>().animToWatch = sprite;
		});

		Host.Run(29);   // 0.48 s into the 0.5 s clip
		Assert.True(spark);
		Assert.True(sprite.IsPlaying("spark"));
		Host.Run(3);
		Assert.False(spark);
	}

	[Fact]
	public void SepiaFadeRampsTheCamerasSepiaToneUpAndDown()
	{
		SepiaToneEffect sepia = null;
		SepiaFade fade = null;
		Host.Build(() =>
		{
			var camera = new GameObject("Main Camera");
			camera.AddComponent<Camera>();
			sepia = camera.AddComponent<SepiaToneEffect>();
			sepia.effectAmount = 0.2f;
			fade = camera.AddComponent<SepiaFade>();
			fade.target = sepia;
			fade.maxSepia = 0.8f;
		});
		Host.Run(10);
		Assert.Equal(0.2f, sepia.effectAmount);

		fade.FadeInn();
		Host.Run(30);   // from where it was, 0.5 a second
		Assert.Equal(0.45f, sepia.effectAmount, 3);
		Host.Run(120);  // held once it reaches the maximum
		Assert.InRange(sepia.effectAmount, 0.8f, 0.81f);

		fade.FadeOut();
		Host.Run(60);
		Assert.InRange(sepia.effectAmount, 0.29f, 0.32f);
		Host.Run(60);
		Assert.InRange(sepia.effectAmount, -0.01f, 0.0001f);
	}
}
