/*
 * Drives the game's debug helpers and its audio meters and filters through the Host loop. Most
 * tests build objects inside Host.Build, advance frames with Host.Step or Host.Run, and check
 * Host.log lines, GUI labels, component fields or audio buffers. Frame counts are read as time at
 * about 60 frames a second, which the fps test expects of the host. The helpers make looping test
 * clips and sources, a tagged main camera, and a recorder that copies the audio block at its place
 * in the filter chain.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// Issue 21: the debug helpers and sound meters, run through the host loop.
public class DebugToolTests : World
{
	/// Notes the last block of samples the behaviours before it on its object handed on.
	class Recorder : MonoBehaviour
	{
		public float[] last;
		/// <summary>
		/// Copies the block rather than keeping the array, so later reads still show this block's
		/// samples even if the same array is filled again.
		/// </summary>
		void OnAudioFilterRead(float[] data, int channels) { last = (float[])data.Clone(); }
	}

	/// A looping mono clip repeating these samples.
	static AudioClip Looped(params float[] pattern)
	{
		// The length is a whole number of pattern repeats, so the loop seam never breaks the
		// pattern: two values give 2000 samples of one channel at 44100 Hz.
		var clip = AudioClip.Create("tone", pattern.Length * 1000, 1, 44100, false);
		var data = new float[clip.samples];
		// Fills by index modulo the pattern length, so a pattern of 0.1 and -0.1 alternates
		// between the two all through the clip.
		for (int i = 0; i < data.Length; i++) data[i] = pattern[i % pattern.Length];
		clip.SetData(data, 0);
		return clip;
	}

	static AudioSource Source(GameObject g, AudioClip clip)
	{
		// Only sets up the looping source; the caller calls Play itself.
		var source = g.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = true;
		return source;
	}

	/// <summary>
	/// A line counts only if it equals the whole string, so a line with extra text after it is not
	/// counted.
	/// </summary>
	static int Count(string line) { return Host.log.FindAll(l => l == line).Count; }

	static GameObject MainCamera()
	{
		// The MainCamera tag is what Unity's Camera.main looks up.
		var g = new GameObject("Camera") { tag = "MainCamera" };
		g.AddComponent<Camera>();
		return g;
	}

	static float Alpha(PopupElement element) { return element.GetComponent<GUITexture>().color.a; }

	[Fact]
	public void FpsReportsTheFrameAndFixedStepRates()
	{
		// Before any frame has run, the rate reads zero.
		Assert.Equal(0f, Fps.update_fps);
		Host.Run(120);
		// After 120 frames the counters have settled, and the host is expected to run about 60
		// updates and 50 fixed steps a second.
		Assert.InRange(Fps.update_fps, 58f, 62f);
		Assert.InRange(Fps.fixed_update_fps, 48f, 52f);
	}

	[Fact]
	public void AudioSourceDebuggerPlaysItsTestSoundOncePerSecondAtTheChosenPriority()
	{
		// SoundConfig.json holds no debug sound: give the loaded config one, as the asset would.
		SoundConfig.config.test.test.sound = new AudioClip("test", 3f);
		// 96 is the top of the 96 dB scale the sound code uses, which is full level.
		SoundConfig.config.test.test.config.volume = 96f;
		SoundConfig.config.test.test.config.pitch = 1f;
		GameObject tester = null;
		Host.Build(() =>
		{
			tester = new GameObject("AudioSourceDebugger");
			tester.AddComponent<AudioSourcePool>();
			tester.AddComponent<AudioSourceDebugger>();
		});
		// The key is held for one step and then released, so the debugger sees a single key-down.
		Host.Press(KeyCode.Alpha0);
		Host.Step();
		Host.Release(KeyCode.Alpha0);
		Host.Run(125);   // 2.1 s: three sounds so far, each on its own source
		Assert.Contains("AudioSourceDebugger priority:0, channel:2", Host.guiLabels);
		var playing = new List<AudioSource>(tester.GetComponentsInChildren<AudioSource>());
		// Sounds started at about 0, 1 and 2 s are all still playing, each on its own child
		// source, because the 3 s clip outlasts the one-second gap between them.
		Assert.Equal(3, playing.FindAll(s => s.isPlaying && s.priority == 0).Count);

		// After 31 more seconds the test expects the debugger to have finished: ready is logged
		// once, no labels are drawn and no child sources are left.
		Host.Run(60 * 31);
		Assert.Equal(1, Count("Log: ready"));
		Assert.Empty(Host.guiLabels);
		Assert.Equal(0, tester.transform.childCount);
	}

	[Fact]
	public void DebuggerLogsItsObjectTurningOnAndDying()
	{
		GameObject g = null;
		Host.Build(() => { g = new GameObject("Watched"); g.AddComponent<Debugger>(); });
		Assert.Equal(1, Count("Log: I am turned on"));
		// Unity carries out Destroy at the end of the frame, so a step is needed before the death
		// is logged.
		Object.Destroy(g);
		Host.Step();
		Assert.Equal(1, Count("Log: I am become dead"));
	}

	[Fact]
	public void PBDebuggerLogsWhenItsTriggerPushesTheButton()
	{
		Host.Build(() =>
		{
			var g = new GameObject("Button");
			var delay = g.AddComponent<PBTriggerDelay>();
			delay.delay = 0.5f;
			delay.startCountingOnAwake = true;
			g.AddComponent<PBDebugger>();
		});
		// 29 frames are about 0.48 s, short of the 0.5 s delay, and two more frames reach about
		// 0.52 s, past it.
		Host.Run(29);
		Assert.DoesNotContain(Host.log, l => l.StartsWith("Log: PushButton"));
		Host.Run(2);
		string line = Assert.Single(Host.log, l => l.StartsWith("Log: PushButton at "));
		// Cuts off the 19-character prefix "Log: PushButton at " and the " seconds!" suffix, then
		// parses the number with a fixed decimal point whatever the machine's culture.
		float at = float.Parse(line.Substring(19, line.Length - 19 - " seconds!".Length), System.Globalization.CultureInfo.InvariantCulture);
		Assert.InRange(at, 0.5f, 0.52f);
	}

	[Fact]
	public void DebugJumpReportsEveryFrameOnceThePlayerHasEnteredIt()
	{
		GameObject prefab = GameBuilders.BuildPlayerPrefab();
		Host.Build(() =>
		{
			var zone = new GameObject("DebugJump");
			zone.AddComponent<DebugJump>();
			// The test expects a BoxCollider on the object once DebugJump is added; as a trigger
			// it reports the player without blocking it.
			zone.GetComponent<BoxCollider>().isTrigger = true;
			zone.transform.position = new Vector3(10f, 0f, 0f);
			// The zone spans x 9 to 11 and y -2 to 2, so the player spawned at the origin starts
			// outside it.
			zone.transform.localScale = new Vector3(2f, 4f, 1f);
			Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		});
		Host.Run(10);
		Assert.Equal(0, Count("Log: holdingJumpButtonAfterJump is private"));

		Player.player.transform.position = new Vector3(10f, 0f, 0f);
		Host.Run(10);
		int seen = Count("Log: holdingJumpButtonAfterJump is private");
		// Up to two frames may pass before the entry registers, which allows 8 to 10 reports in 10
		// frames.
		Assert.InRange(seen, 8, 10);
		Host.Run(5);
		// Once the player is inside there is exactly one report per frame.
		Assert.Equal(seen + 5, Count("Log: holdingJumpButtonAfterJump is private"));
	}

	[Fact]
	public void ThreadTestsHundredThreadsBringItsCounterToTenThousand()
	{
		ThreadTest test = null;
		Host.Build(() => test = new GameObject("ThreadTest").AddComponent<ThreadTest>());
		// Up to 500 steps, each with a 10 ms sleep, give the threads real time to run; the loop
		// stops as soon as the counter reads 10000.
		for (int i = 0; i < 500 && test.display < 10000; i++)
		{
			Host.Step();
			System.Threading.Thread.Sleep(10);
		}
		Assert.Equal(10000, test.display);
		// Five more frames show that the counter stays at 10000 instead of going past it.
		Host.Run(5);
		Assert.Equal(10000, test.display);
	}

	[Fact]
	public void VersionLogsTheBooRuntimeVersionAtStart()
	{
		Host.Build(() => new GameObject("Version").AddComponent<Version>());
		Host.Step();
		Assert.Equal(1, Count("Log: " + Boo.Lang.Builtins.BooVersion));
	}

	[Fact]
	public void PopupTesterFlashesTheGlovePopupsAfterASecond()
	{
		GameBuilders.BuildPopupPrefab();
		Host.Build(() =>
		{
			MainCamera();
			new GameObject("PopupTester").AddComponent<PopupTester>();
		});
		// After 55 frames, under a second, there is no popup yet.
		Host.Run(55);
		Assert.Null(Object.FindObjectOfType(typeof(Popup)));
		// After 85 frames in all, about 1.4 s, the glove popups show and the blink popup does not.
		Host.Run(30);
		Popup popup = Popup.popup;
		Assert.True(Alpha(popup.GlovePopup) > 0f);
		Assert.True(Alpha(popup.GloveKeysPopup) > 0f);
		Assert.Equal(0f, Alpha(popup.BlinkPopup));
	}

	[Fact]
	public void OrbPopupTesterFlashesTheBlinkPopupsAtStart()
	{
		GameBuilders.BuildPopupPrefab();
		Host.Build(() =>
		{
			MainCamera();
			new GameObject("OrbPopupTester").AddComponent<OrbPopupTester>();
		});
		// Half a second in, only the blink popups show.
		Host.Run(30);
		Popup popup = Popup.popup;
		Assert.True(Alpha(popup.BlinkPopup) > 0f);
		Assert.True(Alpha(popup.BlinkKeysPopup) > 0f);
		Assert.Equal(0f, Alpha(popup.GlovePopup));
	}

	[Fact]
	public void VoltWalkerTestAreasTrackAVoltWalkerEnteringAndLeaving()
	{
		GameObject walker = null;
		Host.Build(() =>
		{
			var compound = new GameObject("VoltWalkerAreas");
			compound.AddComponent<VoltWalkerAreaCompoundTest>();
			var area = ChildAt(compound, "Area", new Vector3(10f, 0f, 0f));
			area.transform.localScale = new Vector3(4f, 4f, 1f);
			// The area spans x 8 to 12; the trigger is the BoxCollider the test expects to find on
			// it after the component is added.
			area.AddComponent<VoltWalkerAreaBasicTest>().GetComponent<BoxCollider>().isTrigger = true;

			walker = new GameObject("VoltWalker");
			walker.AddComponent<BoxCollider>();
			// A kinematic body lets the walker be moved through its transform and still raise
			// trigger events.
			walker.AddComponent<Rigidbody>().isKinematic = true;
			walker.AddComponent<VoltWalker>();
		});
		Host.Run(5);
		walker.transform.position = new Vector3(10f, 0f, 0f);
		Host.Run(5);
		// The compound logs its first entry once, and the area logs one standard entry.
		Assert.Equal(1, Count("Log: first voltwalker enter"));
		Assert.Single(Host.log, l => l.StartsWith("Log: standard voltwalker enter"));

		// x 30 lies well outside the area's span of 8 to 12, so both escape lines follow.
		walker.transform.position = new Vector3(30f, 0f, 0f);
		Host.Run(10);
		Assert.Single(Host.log, l => l.StartsWith("Log: standard voltwalker escaped"));
		Assert.Equal(1, Count("Log: last voltwalker escaped"));
	}

	[Fact]
	public void SoundMeterInfoMeasuresThePeakAndRmsOfItsSourceInDecibels()
	{
		SoundMeterInfo meter = null;
		Host.Build(() =>
		{
			var g = new GameObject("Meter");
			// A square wave of ±0.1, so its peak and its RMS are both 0.1.
			Source(g, Looped(0.1f, -0.1f)).Play();
			meter = g.AddComponent<SoundMeterInfo>();
		});
		Host.Run(12);   // more than one 14400-sample window
		// 0.1 of full scale is 20 dB below the top of the 96 dB scale.
		Assert.Equal(76f, meter.highestPeak, 3);
		// The RMS of a square wave equals its peak, so both read 76.
		Assert.Equal(76f, meter.rms, 2);
	}

	[Fact]
	public void DynamicRangeFilterCompressesSamplesAboveItsThreshold()
	{
		Recorder heard = null;
		Host.Build(() =>
		{
			var g = new GameObject("Compressed");
			Source(g, Looped(0.1f, -0.1f, 0.001f)).Play();
			var filter = g.AddComponent<DynamicRangeFilter>();
			filter.threshold = 50f;
			// A ratio of 4 keeps a quarter of any level above the threshold.
			filter.ratio = 4;
			// Added after the filter, so it records the filter's output.
			heard = g.AddComponent<Recorder>();
		});
		Host.Step();
		// 76 dB is 26 over the threshold: a quarter of that is kept, 56.5 dB; 36 dB stays as is.
		float loud = SoundTool.DecibelToLinear(56.5f);
		// Entries 0, 2 and 4 hold the clip's first three samples, at every second entry, because
		// the buffer interleaves two channels.
		Assert.Equal(loud, heard.last[0], 5);
		Assert.Equal(-loud, heard.last[2], 5);
		Assert.Equal(0.001f, heard.last[4], 5);
	}

	[Fact]
	public void RollerAudioSourceFilterSetsPitchAndVolumeFromTheRollersSpinOrPlanarSpeed()
	{
		Rigidbody body = null;
		RollerAudioSourceFilter filter = null;
		AudioSource source = null;
		Host.Build(() =>
		{
			var g = new GameObject("Roller");
			body = g.AddComponent<Rigidbody>();
			body.useGravity = false;
			source = g.AddComponent<AudioSource>();
			filter = g.AddComponent<RollerAudioSourceFilter>();
			// The pitch curve runs from 1 at speed 0 to 2 at speed 10; the volume curve runs from
			// 96 dB at 0 to 76 dB at 10.
			filter.pitchFilter = AnimationCurve.Linear(0f, 1f, 10f, 2f);
			filter.volumeFilter = AnimationCurve.Linear(0f, 96f, 10f, 76f);
		});
		// A spin of 5 rad/s, sign ignored, reads 1.5 on the pitch curve and 86 dB on the volume
		// curve; the source's pitch is the inverse, 1/1.5.
		body.angularVelocity = new Vector3(0f, 0f, -5f);
		Host.Step();
		Assert.Equal(1f / 1.5f, source.pitch, 3);
		Assert.Equal(SoundTool.DecibelToLinear(86f), source.volume, 3);

		filter.input = RollerAudioSourceFilterMode.Movement;
		body.angularVelocity = Vector3.zero;
		// Planar speed takes only x and y, sqrt(3² + 4²) = 5, the same as the spin, so the same
		// pitch and volume follow; the z of 7 plays no part.
		body.velocity = new Vector3(3f, 4f, 7f);
		Host.Step();
		Assert.Equal(1f / 1.5f, source.pitch, 3);
		Assert.Equal(SoundTool.DecibelToLinear(86f), source.volume, 3);
	}
}
