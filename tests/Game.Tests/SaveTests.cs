using System.Linq;
using UnityEngine;
using Xunit;

/// Issue 9: the saved game, the settings and the configs, written by the game's own triggers in
/// one host world and read by a new world on the same save folder.
public class SaveTests : World
{
	GameObject playerPrefab, menuPrefab;

	public SaveTests()
	{
		Prefabs();
		TeslagradInput.ChangeControllerSetTo(ControllerSet.Standard);
	}

	public override void Dispose()
	{
		SavedGame.NewGame(1, 1);   // the slot in play and the chosen multiplier are statics
		AmbienceController.ambienceVolume = AmbienceController.musicVolume = 1f;   // so are the applied volumes
		base.Dispose();
	}

	void Prefabs()
	{
		playerPrefab = GameBuilders.BuildPlayerPrefab();
		GameBuilders.BuildPopupPrefab();
		MenuBuilder.BuildOrbPopupPrefab();
		menuPrefab = MenuBuilder.BuildMenuPrefab();
	}

	/// <summary>
	/// Starting the program over: a new world on the same save folder.
	/// </summary>
	void Restart()
	{
		Host.Reset();
		Host.persistentDataPath = saveDir;
		Prefabs();
	}

	static string First { get { return LevelBuilders.FirstScene; } }

	static OrbController OrbAt(float x)
	{
		var g = BoxAt(null, "Orb", new Vector3(x, 1f, 0f), new Vector3(0.6f, 0.6f, 1f), true);
		g.AddComponent<AudioSourcePool>();
		var orb = g.AddComponent<OrbController>();
		orb.orb = Orb.StoryWar;
		return orb;
	}

	[Fact]
	public void AnOpenedBarrierAFoundOrbAndThePickedUpGloveAreThereAgainAfterARestart()
	{
		Player player = null;
		Host.RegisterLevel(First, () => {
			LevelBuilders.BuildFirstScene(playerPrefab);
			var button = BoxAt(null, "BarrierButton", new Vector3(17.2f, 1f, 0f), new Vector3(0.5f, 2f, 1f), true);
			button.AddComponent<PBTriggerArea>()._triggingTypes.Add("Player");
			button.AddComponent<PBBarrierOpener>().barrier = Barrier.Tower1;
			OrbAt(18.6f);
			player = SpawnPlayer(LevelBuilders.HomeStop + 0.5f);
		});
		Host.LoadLevel(First);
		Host.Press(KeyCode.D);
		Host.Run(120);                // over the button, through the orb, onto the pedestal and the glove
		Host.Release(KeyCode.D);
		Host.Run(120);
		Assert.True(player.haveGlove);

		Restart();
		GameObject barrier = null;
		OrbController orb = null;
		Animation[] lights = null;
		Host.RegisterLevel(First, () => {
			LevelBuilders.BuildFirstScene(playerPrefab);
			barrier = new GameObject("Tower1Barrier");
			barrier.AddComponent<DeactivateIfBarrierOpen>().barrier = Barrier.Tower1;
			orb = OrbAt(18.6f);
			var chart = new GameObject("OrbChart");
			chart.AddComponent<AudioSourcePool>();
			var wheel = chart.AddComponent<OrbChartWheel>();
			lights = Enumerable.Range(0, OrbChartWheel.orbsInChart).Select(i => ChartLight(chart, i)).ToArray();
			wheel.representations = lights;
			wheel.forwardDeltaRelative = wheel.backwardDeltaRelative = 0.5f;
			chart.AddComponent<PBTriggerOnStart>();
		});
		Host.LoadLevel(First);
		Host.Run(5);
		Assert.False(barrier.activeSelf);
		Assert.False(orb);
		Assert.False(GameObject.Find("Glove"));
		Assert.False(GameObject.Find("GlovePedestal"));
		Assert.True(lights[0].isPlaying);   // one orb found: the chart lights one representation
		Assert.False(lights[1].isPlaying);
	}

	static Animation ChartLight(GameObject chart, int index)
	{
		var g = new GameObject("Orb" + index);
		g.transform.parent = chart.transform;
		var animation = g.AddComponent<Animation>();
		animation.playAutomatically = false;
		animation.AddClip(new AnimationClip("light", 1f), "light");
		animation.clip = animation["light"].clip;
		return animation;
	}

	[Fact]
	public void ANewGameInSlotTwoAtDoubleTimeStartsEmptyAndRespawnsAtDoubleTimeAfterARestart()
	{
		Assert.True(SavedGame.IsEmptySavedGame(2));
		SavedGame.NewGame(2, 2);      // the time chooser's button
		SavedGame.NewGame(2);         // then the intro sequence starts the chosen slot
		Assert.False(SavedGame.IsEmptySavedGame(2));
		Assert.True(SavedGame.IsEmptySavedGame(1));

		Restart();
		Player player = null;
		Host.RegisterLevel(First, () => {
			LevelBuilders.BuildFirstScene(playerPrefab);
			player = SpawnPlayer(LevelBuilders.HomeStop + 0.5f);
		});
		Host.LoadLevel(First);
		Host.Run(10);                 // standing in the checkpoint
		player.Die(CauseOfDeath.KillZone);
		Host.Run(120);                // the checkpoint respawns a player with the save's time
		Assert.Equal(2f, Time.timeScale);
		SavedGame.Load(s => {
			Assert.Equal(2, s.timeMultiplier);
			Assert.False(s.glove);
			Assert.Equal(0, s.orbsFound.NumTrue());
		});
	}

	[Fact]
	public void AVolumeSavedThroughTheSettingsIsReadBackAndAppliedByTheMenuAfterARestart()
	{
		SettingsConfig.SaveVolume(60);
		SettingsConfig.SaveFxVolume(50);

		Restart();
		Host.Build(() => Object.Instantiate(menuPrefab));
		Host.Run(5);
		Assert.Equal(0.3f, AudioListener.volume, 3);
		Assert.Equal(0.6f, AmbienceController.ambienceVolume, 3);
		SettingsConfig.Load(s => Assert.Equal(60, s.volume));
	}

	[Fact]
	public void TheBuildIsTheFullVersionSoTheLoaderShowsNoTestingOverlay()
	{
		Assert.Equal(ContentMode.FullVersion, BuildConfig.contentMode);
		Assert.False(BuildConfig.demo);
		Host.Build(() => new GameObject("MenuPrefabLoader").AddComponent<MenuPrefabLoader>());
		Host.Run(2);
		Assert.DoesNotContain(Host.guiLabels, l => l.StartsWith("Version"));
	}
}
