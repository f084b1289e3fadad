/*
 * Tests for the sound components: pooled AudioSources, volume fades, ambience triggers and
 * stoppers, the music volume proxy, SoundLooper, PBSound and the charge sound emitter. Each builds
 * objects through Host.Build, steps with Host.Step or Host.Run at 1/60 s, and checks the sources
 * left on the objects or the host log. Make and Looper build one component and return it, and only
 * Make steps once first. Area makes trigger boxes that the player is moved into. Some tests
 * overwrite entries of the static SoundConfig.config before building.
 */
using UnityEngine;
using Xunit;

public class SoundTests : World
{
	public SoundTests()
	{
		// The controllers of earlier worlds stay in the static list: Host.Reset sends no OnDestroy.
		AmbienceController.controllers.Clear();
	}

	/// <summary>
	/// Builds an object named name with a T on it and steps once, so it has been through a frame
	/// before it is returned.
	/// </summary>
	static T Make<T>(string name) where T : Component
	{
		T made = null;
		Host.Build(() => made = new GameObject(name).AddComponent<T>());
		Host.Step();
		return made;
	}

	static Vector3 Near(float x) { return new Vector3(x, 0f, 0f); }

	/// A trigger box the player enters when moved to x.
	static GameObject Area(string name, float x)
	{
		var go = new GameObject(name);
		go.transform.position = Near(x);
		var box = go.AddComponent<BoxCollider>();
		// 4 wide, so an area at x covers x - 2 to x + 2; 40 tall so the player is inside it at any
		// height.
		box.size = new Vector3(4f, 40f, 4f);
		box.isTrigger = true;
		return go;
	}

	[Fact]
	public void DoorOpenPlaysTheDoorSoundOnAPooledSourceThatIsRemovedOnceItEnds()
	{
		Door door = null;
		Host.Build(() => {
			var go = new GameObject("door");
			go.AddComponent<AudioSourcePool>();
			door = go.AddComponent<Door>();
		});
		Host.Step();

		door.open();
		Host.Run(30);

		// Half a second after open, a single source plays door_open at volume and pitch 1.
		AudioSource source = Assert.Single(door.GetComponents<AudioSource>());
		Assert.True(source.isPlaying);
		Assert.Equal("door_open", source.clip.name);
		Assert.Equal(1f, source.volume, 4);
		Assert.Equal(1f, source.pitch, 4);
		// After 65 steps in all, the source has been removed from the object.
		Host.Run(35);
		Assert.Empty(door.GetComponents<AudioSource>());
	}

	[Fact]
	public void PoolHandsOutAnotherSourceWhileOneSoundsAndReusesItOnceStopped()
	{
		AudioSourcePool pool = Make<AudioSourcePool>("pool");
		SoundGroupOne open = SoundConfig.config.door.open;

		AudioSource first = pool.GetIdle();
		SoundConfig.play(first, open, SoundPriority.Default);
		// The first is already set playing, so the pool must hand out a different source.
		AudioSource second = pool.GetIdle();
		Assert.NotSame(first, second);
		SoundConfig.play(second, open, SoundPriority.Default);
		Host.Step();
		Assert.True(first.isPlaying && second.isPlaying);

		first.Stop();
		// Once stopped, the first is handed out again, and the pool still holds only two sources.
		Assert.Same(first, pool.GetIdle());
		Assert.Equal(2, pool.GetComponents<AudioSource>().Length);
	}

	[Fact]
	public void FadeInAndFadeOutRampTheVolumeOverTheGroupsTimesAndTheFadeOutStops()
	{
		AudioSourcePool pool = Make<AudioSourcePool>("pool");
		// A 10 s clip that fades in over 1 s and out over 0.5 s, both well inside its length.
		var hum = new SoundGroupOneFadeAble { sound = new AudioClip("hum", 10f) };
		hum.config.fadeInTime = 1f;
		hum.config.fadeOutTime = 0.5f;
		AudioSource source = pool.GetIdle();

		SoundConfig.fade_in(pool.gameObject, source, hum, SoundPriority.Default);
		Assert.True(source.isPlaying);
		Assert.Equal(0f, source.volume);
		Host.Run(30);
		// Halfway through the 1 s fade-in, the volume is above zero and at most 0.5.
		Assert.InRange(source.volume, 0.0001f, 0.5f);
		Host.Run(32);
		Assert.Equal(1f, source.volume, 4);
		// After 62 steps, past the second, the volume is 1 and no SoundFader is left on the pool.
		Assert.Null(pool.GetComponent<SoundFader>());

		SoundConfig.fade_out(pool.gameObject, source);
		Host.Run(15);
		Assert.True(source.isPlaying);
		// A quarter second into the 0.5 s fade-out, the source still plays at a lowered volume.
		Assert.InRange(source.volume, 0.0001f, 0.5f);
		Host.Run(16);
		// Also holds if the source was destroyed, since Unity treats a destroyed object as false.
		Assert.False(source && source.isPlaying);
	}

	[Fact]
	public void PlayerEnteringAnAmbienceTriggerFadesItsAmbienceInAndAnAmbienceStopperStopsIt()
	{
		Make<AmbienceControllerParent>("ambience");
		Host.Build(() => {
			var trigger = Area("street", 10f).AddComponent<AmbienceTrigger>();
			trigger.ambienceName = "Street";
			trigger.controller = AmbienceControllerIndex.A1;
			trigger.volume = 96f;
			trigger.fadeInTime = 1f;

			var stopper = Area("stopper", 20f).AddComponent<AmbienceStopper>();
			stopper.controller = AmbienceControllerIndex.A1;
			// Leaving for the stopper fades the ambience out over 0.5 s.
			stopper.cancelFadeOutTime = 0.5f;
		});
		GameObject player = Object.Instantiate(GameBuilders.BuildPlayerPrefab(), Near(0f), Quaternion.identity) as GameObject;
		player.rigidbody.useGravity = false;
		Host.Step();
		AudioSourcePool channel = AmbienceController.controllers[0].GetComponent<AudioSourcePool>();
		Assert.Empty(channel.EachPlaying());

		player.transform.position = Near(10f);
		Host.Run(30);
		AudioSource street = Assert.Single(channel.EachPlaying());
		Assert.Equal("ambience_Street", street.clip.name);
		Assert.True(street.loop);
		// Half a second into the 1 s fade-in, the volume is above zero and at most 0.5.
		Assert.InRange(street.volume, 0.0001f, 0.5f);
		Host.Run(35);
		Assert.Equal(1f, street.volume, 4);
		// Only the A1 channel, at index 0, plays; the controller at index 1 stays silent.
		Assert.Empty(AmbienceController.controllers[1].GetComponent<AudioSourcePool>().EachPlaying());

		player.transform.position = Near(20f);
		// 0.75 s at the stopper, past its 0.5 s fade-out.
		Host.Run(45);
		Assert.Empty(channel.EachPlaying());
	}

	[Fact]
	public void MusicVolumeProxyFollowsTheMusicVolumeSetting()
	{
		AudioSource music = null;
		Host.Build(() => {
			music = new GameObject("music").AddComponent<AudioSource>();
			music.volume = 0.5f;
			music.gameObject.AddComponent<MusicVolumeProxy>();
		});
		Host.Step();
		// A step leaves the volume set on the source as it was.
		Assert.Equal(0.5f, music.volume, 4);

		SettingsConfig.SaveMusicVolume(40);
		Host.Run(65);
		// After about a second, the music volume setting of 40 has brought the source down from
		// 0.5 to 0.2.
		Assert.Equal(0.2f, music.volume, 4);
	}

	[Fact]
	public void SoundLooperLoopsItsRegistersSound()
	{
		SoundLooper looper = Looper("door", "open", false, false);
		// 2.5 s, long enough to see the door sound looping.
		Host.Run(150);

		AudioSource playing = Assert.Single(looper.GetComponents<AudioSource>());
		Assert.True(playing.isPlaying);
		Assert.True(playing.loop);
		Assert.Equal("door_open", playing.clip.name);
		Assert.DoesNotContain(Host.log, l => l.StartsWith("Exception"));
	}

	/// <summary>
	/// Builds a looper with the given register, sound name and flags, without stepping.
	/// </summary>
	static SoundLooper Looper(string register, string soundName, bool newSoundsEveryLoop, bool playOnEnable)
	{
		SoundLooper looper = null;
		Host.Build(() => {
			looper = new GameObject("looper").AddComponent<SoundLooper>();
			looper.register = register;
			looper.soundName = soundName;
			looper.newSoundsEveryLoop = newSoundsEveryLoop;
			looper.playOnEnable = playOnEnable;
		});
		return looper;
	}

	[Fact]
	public void SoundLooperWithAnUnknownRegisterOrSoundLogsItAndStaysSilent()
	{
		SoundLooper noRegister = Looper("nosuch", "open", false, false);
		SoundLooper noSound = Looper("door", "nosuch", false, false);
		Host.Run(10);

		Assert.DoesNotContain(Host.log, l => l.StartsWith("Exception"));
		// Each unknown name is logged as register/sound, and nothing throws.
		Assert.Contains("Log: Sound is not available: 'nosuch/open'", Host.log);
		Assert.Contains("Log: Sound is not available: 'door/nosuch'", Host.log);
		Assert.DoesNotContain(noRegister.GetComponents<AudioSource>(), s => s.isPlaying);
		Assert.DoesNotContain(noSound.GetComponents<AudioSource>(), s => s.isPlaying);
	}

	[Fact]
	public void SoundLooperPlaysNewSoundsBackToBackWhenTheClipsRateIsNotTheOutputs()
	{
		// The output rate is set to differ from the clip's rate before the looper is built.
		AudioSettings.outputSampleRate = 48000;
		SoundConfig.config.door.open = new SoundGroupOne { sound = new AudioClip("door_open", 2f) };   // 44.1 kHz
		SoundLooper looper = Looper("door", "open", true, false);
		Host.Run(126);   // 2.1 s: the first clip, started at 0.2 s, still sounds
		// At 2.1 s exactly one source has advanced: the first 2 s clip, started at 0.2 s.
		Assert.Single(looper.GetComponents<AudioSource>(), s => s.time > 0f);
		Host.Run(12);    // 2.3 s: the second has followed it
		// Still just one advanced source once the second clip has taken over.
		Assert.Single(looper.GetComponents<AudioSource>(), s => s.time > 0f);
	}

	[Fact]
	public void SoundLooperDisabledAndEnabledAgainPlaysOneLoop()
	{
		// Twenty one-second clips, so many.current moves on once for each clip picked.
		var clips = new AudioClip[20];
		for (int i = 0; i < clips.Length; i++) clips[i] = new AudioClip("grue_idle" + i, 1f);
		SoundGroupMany many = SoundConfig.config.grue.idle = new SoundGroupMany { sound = clips };
		SoundLooper looper = Looper("grue", "idle", true, true);
		Host.Run(60);
		looper.enabled = false;
		Host.Step();
		looper.enabled = true;
		// One step disabled, then one step enabled again, before counting.
		Host.Step();

		int current = many.current;
		Host.Run(150);   // 2.5 s: two more clips
		// Over 2.5 s of one-second clips, exactly two more are picked; a second running loop would
		// pick more.
		Assert.Equal(current + 2, many.current);
	}

	[Fact]
	public void PBSoundPlaysASoundThatPredatorSoundsDeclares()
	{
		SoundConfig.config.grue.idle = new SoundGroupMany { sound = new[] { new AudioClip("grue_idle", 2f) } };
		GameObject g = null;
		Host.Build(() => {
			g = new GameObject("GrueIdle");
			var delay = g.AddComponent<PBTriggerDelay>();
			// The delay counts 0.1 s from awake before PBSound plays the grue clip.
			delay.delay = 0.1f;
			delay.startCountingOnAwake = true;
			var sound = g.AddComponent<PBSound>();
			sound.register = "grue";
			sound.soundName = "idle";
		});
		Host.Run(10);

		// Ten steps is 1/6 s, past the 0.1 s delay.
		Assert.Contains(g.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "grue_idle");
	}

	[Fact]
	public void AChargeLoopWithoutAMaintainSoundForBothChargesGivesItsSourceBack()
	{
		// Has a positive clip only; negative is left unset.
		var maintain = new SoundGroupPolarized { positive = new AudioClip("hum_positive", 1f) };
		ChargeSoundEmitter emitter = null;
		Host.Build(() => {
			var box = new GameObject("box");
			box.AddComponent<AudioSourcePool>();
			emitter = box.AddComponent<ChargeSoundEmitter>();
		});
		Host.Step();
		// Empty start and stop groups around the maintain group.
		emitter.ActivateGroup(emitter.AddChargeSoundTripple(new SoundGroupPolarized(), maintain, new SoundGroupPolarized(), false));
		// Five positive changes while the maintain group has no negative clip.
		for (int i = 0; i < 5; i++) {
			emitter.ManualChargeChange(Charge.Neutral, Charge.Positive);
			Host.Run(2);
		}

		maintain.negative = new AudioClip("hum_negative", 1f);
		emitter.ManualChargeChange(Charge.Neutral, Charge.Positive);
		Host.Run(2);
		// Once the negative clip exists, another change loops the positive hum, so the pool still
		// has a source to give.
		Assert.Contains(emitter.GetComponents<AudioSource>(), s => s.isPlaying && s.loop && s.clip.name == "hum_positive");
	}
}
