/*
 * Plays the game's menus as a player would, using Host's key and mouse input. TeslaGUIManager's
 * private fields are read by reflection to learn the shown page and the selected button. The
 * constructor builds the prefabs and registers the levels. Dispose puts the game's statics back,
 * so each test starts from the same defaults. Every key press or click is followed by 48 frames
 * (0.8 s), which lets page flips finish before the next check. Save and settings files under
 * persistentDataPath are written ahead of a test or read after it to check what was saved.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// Issue 19: the menus, driven through the host loop as a player would: the intro level opens the
/// menu prefab, keys and the mouse move and press its buttons, the pause menu and the map open over
/// a started game.
public class MenuTests : World
{
	GameObject playerPrefab;
	/// <summary>
	/// The bindings are captured when the test is constructed so Dispose can restore them after a
	/// test rebinds a key.
	/// </summary>
	readonly KeyBindings customKeys = TeslagradInput.customKeyBindings;

	public MenuTests()
	{
		Intro.used = true;             // the film was seen: the intro opens the menu at once
		// Cleared so the map test can see that opening the map sets it.
		TeslaTowerMap.everShown = false;
		playerPrefab = GameBuilders.BuildPlayerPrefab();
		GameBuilders.BuildPopupPrefab();
		GameBuilders.BuildDeathScreenPrefab();
		GameBuilders.BuildFadeScreenPrefab();
		MenuBuilder.BuildOrbPopupPrefab();
		LevelBuilders.RegisterLevels(MenuBuilder.BuildMenuPrefab(), playerPrefab);
	}

	public override void Dispose()
	{
		// The game's statics outlive the world.
		Intro.used = false;
		TeslaTowerMap.everShown = false;
		T.customLanguage = "English";
		TeslagradInput.customKeyBindings = customKeys;
		TeslagradInput.ChangeControllerSetTo(ControllerSet.Standard);
		SavedGame.NewGame(1, 1);
		MenuPrefabLoader.timeSetting = 1f;
		base.Dispose();
	}

	// ---- driving the menu ----

	static TeslaGUIManager M { get { return TeslaGUIManager.manager; } }

	static object Private(string field)
	{
		// Reads the named private instance field from the current manager.
		return typeof(TeslaGUIManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(M);
	}

	static MenuSet Page { get { return (MenuSet)Private("activeButtonSet"); } }
	static string Selected { get { return ((TeslaGUIButton)Private("currentlySelectedButton")).textContainer.text; } }

	/// <summary>
	/// The buttons of the shown page (their main mesh on), top to bottom, left to right.
	/// </summary>
	static TeslaGUIButton[] Shown()
	{
		// Buttons set to MenuSet.NoSet and buttons whose main mesh is hidden are left out.
		// Ordering by yIndex and then xIndex makes Labels match the arrays the tests expect, for
		// example New Game, Load, Options, Exit.
		return Object.FindObjectsOfType(typeof(TeslaGUIButton)).Cast<TeslaGUIButton>()
			.Where(b => b.belongsToSet != MenuSet.NoSet && b.objectWithMainMesh.GetComponent<MeshRenderer>().enabled)
			.OrderBy(b => b.yIndex).ThenBy(b => b.xIndex).ToArray();
	}

	static string[] Labels() { return Shown().Select(b => b.textContainer.text).ToArray(); }

	/// <summary>
	/// The key is held (2 frames unless told), let go, and the menu runs on (0.8 s).
	/// </summary>
	static void Key(KeyCode key, int held = 2)
	{
		Host.Press(key);
		Host.Run(held);
		Host.Release(key);
		Host.Run(48);
	}

	static Vector3 ScreenPoint(string name)
	{
		// Single throws unless exactly one shown button has this name, so a click can never land
		// on a hidden button.
		var button = Shown().Single(b => b.name == name);
		return M.menuCamera.WorldToScreenPoint(button.objectWithMainMesh.transform.position);
	}

	/// <summary>
	/// The mouse moves onto the button, presses and lets go; then the menu runs on (0.8 s).
	/// </summary>
	static void Click(string name, int after = 48)
	{
		var p = ScreenPoint(name);
		// The pointer rests on the button for one frame before the press, so the manager can
		// select it before the press arrives.
		Host.SetMouse(p);
		Host.Step();
		Host.SetMouse(p, true);
		Host.Step();
		Host.SetMouse(p, false);
		Host.Run(after);
	}

	static void OpenMainMenu()
	{
		Host.LoadLevel(LevelBuilders.Intro);
		// 90 frames (1.5 s) gives the intro level time to bring up the menu.
		Host.Run(90);
	}

	static void StartNewGame()
	{
		OpenMainMenu();
		Click("NewGame");
		Click("Slot1");
		// 300 frames (5 s) lets slot 1's game load before the test goes on.
		Host.Run(300);
	}

	static string SavePath(int slot) { return Path.Combine(Application.persistentDataPath, "save" + slot + ".yaml"); }

	// ---- the jobs ----

	[Fact]
	public void TheMainMenuOpensWithItsButtonsAndNewGameSelected()
	{
		OpenMainMenu();
		Assert.Equal(new[] { "New Game", "Load", "Options", "Exit" }, Labels());
		Assert.Equal(MenuSet.MainSet, Page);
		Assert.Equal("New Game", Selected);
	}

	[Fact]
	public void ArrowsAndTheMouseMoveTheSelectionWithinTheShownPageAndReturnPressesIt()
	{
		OpenMainMenu();
		Key(KeyCode.DownArrow);
		Assert.Equal("Load", Selected);
		// Hovering alone moves the selection; no press is needed.
		Host.SetMouse(ScreenPoint("Options"));
		Host.Run(5);
		Assert.Equal("Options", Selected);
		Key(KeyCode.Return);
		Assert.Equal(MenuSet.OptionSet, Page);
		Assert.Equal("Controls", Selected);
		Key(KeyCode.DownArrow);
		Assert.Equal("Audio", Selected);
		Assert.Contains("Audio", Labels());
	}

	[Fact]
	public void OptionsOpensItsPageAndEscapeOrBackReturnsToTheMainPage()
	{
		OpenMainMenu();
		Click("Options");
		Assert.Equal(new[] { "Controls", "Audio", "Graphics", "English", "Back" }, Labels());
		Key(KeyCode.Escape);
		Assert.Equal(new[] { "New Game", "Load", "Options", "Exit" }, Labels());
		Click("Options");
		Click("Back");
		Assert.Equal(new[] { "New Game", "Load", "Options", "Exit" }, Labels());
	}

	[Fact]
	public void TheMasterVolumeBoxStepsByFiveUpToAHundredAndIsSavedAndApplied()
	{
		OpenMainMenu();
		Click("Options");
		Click("Audio");
		Click("Master");
		// Left from 100 gives 95, so the box steps by 5. The two rights then give 100 and stay at
		// 100, and Return keeps that value.
		Key(KeyCode.LeftArrow);
		Assert.Equal("Master:95", Shown().Single(b => b.name == "Master").textContainer.text);
		// Load passes the saved settings to the callback, which asserts on them.
		SettingsConfig.Load(s => Assert.Equal(95, s.volume));
		Assert.Equal(0.95f, AudioListener.volume, 3);
		Key(KeyCode.RightArrow);
		Key(KeyCode.RightArrow);
		Key(KeyCode.Return);
		Assert.Equal("Master:100", Shown().Single(b => b.name == "Master").textContainer.text);
		SettingsConfig.Load(s => Assert.Equal(100, s.volume));
		Assert.Equal(1f, AudioListener.volume, 3);
	}

	[Fact]
	public void TheLanguageBoxSwitchesToArabicAndTheLabelsFollow()
	{
		OpenMainMenu();
		Click("Options");
		Click("Language");
		Key(KeyCode.RightArrow);
		Key(KeyCode.Return);
		Assert.Equal("Arabic", T.customLanguage);
		Assert.Equal(new[] { "التحكم", "الصوت", "الرسومات", "العربية", "رجوع" }, Labels());
		SettingsConfig.Load(s => Assert.Equal("Arabic", s.customLanguage));
		Key(KeyCode.Escape);
		Click("NewGame");
		Assert.Equal(new[] { "فارغ", "فارغ", "فارغ", "رجوع" }, Labels());
	}

	[Fact]
	public void ControlsSwitchesToTheCustomSetWhoseJumpKeyTakesTheNextKeyPressedAndIsSaved()
	{
		OpenMainMenu();
		Click("Options");
		Click("Controls");
		Click("Custom");
		// Choosing Custom takes effect and is saved at once, before any key is rebound.
		Assert.Equal(ControllerSet.Custom, TeslagradInput.currentControllerSet);
		SettingsConfig.Load(s => Assert.Equal(ControllerSet.Custom, s.controllerChoice));
		Click("Jump");
		Key(KeyCode.K, 6);            // held over the binding's 0.05 s poll
		Assert.Equal("K", Shown().Single(b => b.name == "Jump").textContainer.text);
		// Bindings are indexed by InputType, so Jump's entry holds the key's code.
		Assert.Equal((int)KeyCode.K, TeslagradInput.activeKeyBindings[(int)InputType.Jump]);
		Assert.Equal((int)KeyCode.K, SettingsConfig.GetKeyBindings()[(int)InputType.Jump]);
	}

	[Fact]
	public void NewGameOnAnEmptySlotStartsTheGameInThatSlot()
	{
		OpenMainMenu();
		Click("NewGame");
		Assert.Equal(new[] { "Empty", "Empty", "Empty", "Back" }, Labels());
		Click("Slot1");
		Assert.True(File.Exists(SavePath(1)));
		// The manager is gone once the game starts.
		Assert.False(M);
		Assert.True(MenuPrefabLoader.loader.inGame);
		Host.Run(300);
		Assert.True(Player.player && Player.player.gameObject.activeInHierarchy);
	}

	[Fact]
	public void NewGameAtAChosenSpeedOverASecondSlotKeepsTheFirstAndRunsAtThatSpeed()
	{
		// A maximum multiplier of 3 gives the speed page its three buttons, 1x to 3x.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "settings.yaml"), "maxTimeMultiplier: 3\n");
		string used = "sceneIndex: 0\ncheckpointIndex: 0\nglove: true\ntimeMultiplier: 1\n";
		File.WriteAllText(SavePath(1), used);
		File.WriteAllText(SavePath(2), used);
		OpenMainMenu();
		Click("NewGame");
		Click("Slot2");
		// Slot 2 is in use, so the game asks for confirmation before overwriting it.
		Click("Yes");
		Assert.Equal(new[] { "1x", "2x", "3x" }, Labels());
		Click("Time2");
		Host.Run(300);
		// Slot 1 must be byte for byte what was written.
		Assert.Equal(used, File.ReadAllText(SavePath(1)));
		Assert.Contains("timeMultiplier: 2", File.ReadAllText(SavePath(2)));
		Assert.Equal(2f, Time.timeScale);
		Key(KeyCode.Escape);
		// The first Escape pauses and the second resumes, and the time scale comes back to the
		// chosen 2, not 1.
		Key(KeyCode.Escape);
		Assert.Equal(2f, Time.timeScale);
	}

	[Fact]
	public void LoadOnASavedSlotSpawnsThePlayerAtTheSavedCheckpointWithTheSavedGear()
	{
		File.WriteAllText(SavePath(2), "sceneIndex: 0\ncheckpointIndex: 0\nglove: true\ntimeMultiplier: 1\n");
		OpenMainMenu();
		Click("LoadGame");
		// Only slot 2 is filled, so it shows its scene's name and the other slots show Empty.
		Assert.Equal(new[] { "Empty", "First Scene", "Empty", "Back" }, Labels());
		Click("Slot2");
		Host.Run(300);
		Assert.False(M);
		Assert.True(MenuPrefabLoader.loader.inGame);
		Assert.True(GameObject.Find(LevelBuilders.FirstScene).GetComponent<Scene>());
		Assert.True(Player.player);
		Assert.True(Player.player.haveGlove);
		// The player must stand at the checkpoint's x, HomeStop + 0.5, to one decimal place.
		Assert.Equal(LevelBuilders.HomeStop + 0.5f, Player.player.transform.position.x, 1);
	}

	[Fact]
	public void TheMenuKeyPausesTheGameUnderThePauseMenuAndUnpausesIt()
	{
		StartNewGame();
		Host.Press(KeyCode.Escape);
		Host.Step();
		Assert.Equal("", Program.Screen());   // the pages show as they flip in, none before
		Host.Release(KeyCode.Escape);
		// Together with the step above, 49 frames makes up the 50 of a Key call, which is enough
		// for the pause page to flip in.
		Host.Run(49);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(new[] { "Resume", "Options", "Main Menu", "Exit" }, Labels());
		Key(KeyCode.Escape);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Labels());
	}

	[Fact]
	public void TheMapKeyOpensAndClosesTheMap()
	{
		StartNewGame();
		Key(KeyCode.Tab);
		Assert.True(MenuPrefabLoader.loader.activeMap);
		Assert.True(TeslaTowerMap.everShown);
		Assert.Equal(0f, Time.timeScale);
		Key(KeyCode.Tab);
		Assert.False(MenuPrefabLoader.loader.activeMap);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AnOrbPickedUpShowsTheOrbPopup()
	{
		var at = new Vector3(LevelBuilders.HomeStop + 0.5f, 1f, 0f);
		// The first scene is registered again with an orb at the player's spawn point, so the
		// player overlaps it as soon as it appears.
		Host.RegisterLevel(LevelBuilders.FirstScene, () => {
			LevelBuilders.BuildFirstScene(playerPrefab);
			var camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			var orb = new GameObject("Orb");
			orb.transform.position = at;
			orb.AddComponent<BoxCollider>().isTrigger = true;
			orb.AddComponent<AudioSourcePool>();
			orb.AddComponent<OrbController>().orb = Orb.StoryWar;
			Object.Instantiate(playerPrefab, at, Quaternion.identity);
		});
		Host.LoadLevel(LevelBuilders.FirstScene);
		Host.Run(60);
		var popup = (OrbPopup)Object.FindObjectOfType(typeof(OrbPopup));
		Assert.InRange(popup.element.GetComponent<GUITexture>().color.a, 0.2f, 0.9f);   // fading in
	}

	// ---- the slips ----

	[Fact]
	public void InputStaysLockedWhileAPageFlipsIn()
	{
		OpenMainMenu();
		Click("Options", 18);         // 0.3 s into the options page's 0.5 s flip-in
		string before = Selected;
		// This press falls inside the flip-in, so it is ignored.
		Key(KeyCode.DownArrow);
		Assert.Equal(before, Selected);
		Key(KeyCode.DownArrow);       // flipped in: the key moves the selection
		Assert.NotEqual(before, Selected);
	}

	[Fact]
	public void ReturnOnControlsSelectsTheFirstButtonOfTheControlsPage()
	{
		OpenMainMenu();
		Click("Options");
		Key(KeyCode.Return);          // Controls is selected first on the options page
		Assert.Equal(MenuSet.ControlSet, Page);
		Assert.Equal("Standard", Selected);
	}
}
