/*
 * Runs a 3D menu scene whose elements are TeslaGUIElement children of menuSceneParent. Awake
 * captures them, Start sorts them into one list per MenuSet page, and ShowButtonSet and
 * HideButtonSet flip one page at a time in and out, using delayed calls queued on
 * TimeDelayFramework. Each frame, Update polls the mouse and keyboard unless allInputLocked is
 * set; a click or select locks input, calls the element's Function, and a handler or delayed
 * callback unlocks it again. Selection boxes reroute input to CheckKeyboardSelectionBox for
 * volume, resolution and language. Starting a game fades out, loads the saved scene additively,
 * spawns the player at a checkpoint and then destroys the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class TeslaGUIManager : MonoBehaviour
{
	[HideInInspector]
	[NonSerialized]
	public static TeslaGUIManager manager;

	public Transform selectorLight;

	public GameObject menuSceneParent;

	/// <summary>
	/// Captured once in Awake with GetComponentsInChildren, so elements on inactive objects at that
	/// moment are left out of every list.
	/// </summary>
	private TeslaGUIElement[] allMenuElements;

	private Translator[] allTranslators;

	[NonSerialized]
	public bool pausedGame = false;

	[NonSerialized]
	public MenuPrefabLoader activeMenuLoader;

	public MenuPrefabLoader menuPrefabLoaderPrefab;

	public Fade cover;

	public GameObject gloveIconPrefab;

	public GameObject blinkIconPrefab;

	public GameObject suitIconPrefab;

	public GameObject staffIconPrefab;

	public GameObject crownIconPrefab;

	public Transform depthAnchorObject;

	public bool openAutomatically = true;

	public MenuSounds localSoundConfig;

	public AudioSourcePool audioSources;

	[NonSerialized]
	public static readonly int GUIMASK = 16384;

	[NonSerialized]
	public static readonly int timeDelayIdentifier = TimeDelayFramework.GetNextUniqueInt();

	private bool canMouseOver;

	/// <summary>
	/// Set before the scene search in Update, so JumpIntoGameMode is attempted at most once per
	/// load even when no scene name matches.
	/// </summary>
	private bool jumpingIntoGameMode = false;

	private AsyncOperation loadingOp;

	private bool waitingForSceneLoad;

	private string[] scenes;

	private bool fading;

	private float lastFrameTime;

	private bool loadGame;

	private MenuSet activeButtonSet;

	private Vector3 mouseWorldPos;

	public Camera menuCamera;

	private System.Random rand;

	private TeslaGUIElement activeMouseOverButton;

	private TeslaGUIElement previousMouseOverButton;

	[HideInInspector]
	public TeslaGUIButton resumeGameButton;

	private TeslaGUIOther contCustomPlate;

	private TeslaGUIOther contStandardPlate;

	private TeslaGUIElement[] activeElements;

	private Boo.Lang.List<TeslaGUIElement> activeSelectionElements;

	private Boo.Lang.List<TeslaGUIElement> blockableButtons;

	private TeslaGUIElement currentlySelectedButton;

	private ControllerSet previousControllerSet;

	private Boo.Lang.List<TeslaGUIElement> mainElements;

	private Boo.Lang.List<TeslaGUIElement> slotElements;

	private Boo.Lang.List<TeslaGUIElement> optionElements;

	private Boo.Lang.List<TeslaGUIElement> controlElements;

	private Boo.Lang.List<TeslaGUIElement> timeChooseElements;

	private Boo.Lang.List<TeslaGUIElement> audioElements;

	private Boo.Lang.List<TeslaGUIElement> graphicsElements;

	private Boo.Lang.List<TeslaGUIElement> overWriteElements;

	private bool downButtonDown;

	private bool upButtonDown;

	private bool rightButtonDown;

	private bool leftButtonDown;

	private bool selectButtonDown = true;

	private bool mouseButtonDown = false;

	private bool rightSelectionBoxButtonDown = false;

	private bool leftSelectionBoxButtonDown = false;

	private bool mousePushSelectionDown = false;

	private bool arrowButtonRightPressed = false;

	private bool arrowButtonLeftPressed = false;

	private Boo.Lang.List<TeslaGUIElement> oldSelectionBoxTempElements;

	private int currentResolution;

	private int currentLightLevel;

	private bool isFullScreen = true;

	private bool vSync = false;

	private bool canInput = true;

	private bool allInputLocked = true;

	private bool inSelectionBox = false;

	private TeslaGUISelectionBox activeSelectionBox;

	private Vector3 mouseOldPos;

	private string sceneToLoad = string.Empty;

	private bool canDestroySelf = false;

	private bool willDestroySelf = false;

	private bool stopBlinkingKey = true;

	private int chosenButtonNumber = 0;

	[IndexerName("lightLevelsText")]
	private string this[int index]
	{
		get
		{
			if (index != 0)
			{
				if (index != 1)
				{
					return T.LightsGood;
				}
				return T.LightsBetter;
			}
			return T.LightsBest;
		}
	}

	/// <summary>
	/// The order matters. The loader is created if missing, manager is published, and the element
	/// and translator arrays are captured before settings are read. The per-page lists are only
	/// allocated here; Start fills them.
	/// </summary>
	public void Awake()
	{
		localSoundConfig = SoundConfig.config.menu;
		audioSources = GetComponent<AudioSourcePool>();
		// An instance of the prefab is created only when MenuPrefabLoader.loader is unset.
		if (!MenuPrefabLoader.loader)
		{
			UnityEngine.Object.Instantiate(menuPrefabLoaderPrefab);
		}
		manager = this;
		rand = new System.Random();
		allMenuElements = menuSceneParent.transform.GetComponentsInChildren<TeslaGUIElement>();
		allTranslators = menuSceneParent.transform.GetComponentsInChildren<Translator>();
		InitializeAssets();
		// Graphics settings are neither read nor applied while the restarting flag is set.
		if (!Steam.restarting)
		{
			InitializeGraphics();
		}
		InitializeLanguage();
		InitializeLists();
	}

	public void InitializeAssets()
	{
		OrbRegister.Load();
	}

	/// <summary>
	/// Copies the stored resolution, light level, fullscreen and vSync into this menu's fields. It
	/// applies them to the screen only from the main menu, not while the game is paused.
	/// </summary>
	public void InitializeGraphics()
	{
		Screen.showCursor = true;
		mouseOldPos = Input.mousePosition;
		SettingsConfig.Load((SettingsConfigState s) =>
		{
			if (BuildConfig.hardwareMode == HardwareMode.WiiU)
			{
				currentResolution = 0;
			}
			else
			{
				// Picks the index of the available resolution that best matches the saved width
				// and height. In the other hardware mode the index is forced to zero.
				currentResolution = SettingsConfig.BestMatchingResolutionIndex(s.resolutionWidth, s.resolutionHeight);
			}
			currentLightLevel = s.lightLevel;
			isFullScreen = s.isFullScreen;
			vSync = s.vSync;
			if (!pausedGame)
			{
				SettingsConfig.ApplyGraphicsSettings();
			}
		});
	}

	public void InitializeLanguage()
	{
		SettingsConfig.Load((SettingsConfigState s) => T.customLanguage = s.customLanguage);
	}

	/// <summary>
	/// Allocates empty lists. PopulateLists fills them in Start, and nothing here clears them.
	/// </summary>
	public void InitializeLists()
	{
		mainElements = new Boo.Lang.List<TeslaGUIElement>();
		slotElements = new Boo.Lang.List<TeslaGUIElement>();
		optionElements = new Boo.Lang.List<TeslaGUIElement>();
		controlElements = new Boo.Lang.List<TeslaGUIElement>();
		timeChooseElements = new Boo.Lang.List<TeslaGUIElement>();
		blockableButtons = new Boo.Lang.List<TeslaGUIElement>();
		activeSelectionElements = new Boo.Lang.List<TeslaGUIElement>();
		audioElements = new Boo.Lang.List<TeslaGUIElement>();
		graphicsElements = new Boo.Lang.List<TeslaGUIElement>();
		overWriteElements = new Boo.Lang.List<TeslaGUIElement>();
	}

	/// <summary>
	/// Each element's mesh is hidden first. An element whose BuildSpecificObject has terminal set
	/// still gets hidden but joins no list. The remaining elements go to the list of their
	/// belongsToSet, and the main list takes InGameSet elements when paused and MainSet elements
	/// otherwise. The lists are never cleared, so a second call would append every element again.
	/// </summary>
	public void PopulateLists()
	{
		TeslaGUIElement[] array = allMenuElements;
		foreach (TeslaGUIElement teslaGUIElement in array)
		{
			BuildSpecificObject buildFilter = teslaGUIElement.GetComponent<BuildSpecificObject>();
			bool included = !buildFilter || !buildFilter.terminal;
			teslaGUIElement.SetMeshTo(state: false);
			if (included)
			{
				if (pausedGame)
				{
					if (teslaGUIElement.belongsToSet == MenuSet.InGameSet)
					{
						mainElements.Add(teslaGUIElement);
					}
				}
				else if (teslaGUIElement.belongsToSet == MenuSet.MainSet)
				{
					mainElements.Add(teslaGUIElement);
				}
				if (teslaGUIElement.belongsToSet == MenuSet.SlotSet)
				{
					slotElements.Add(teslaGUIElement);
				}
				if (teslaGUIElement.belongsToSet == MenuSet.OptionSet)
				{
					optionElements.Add(teslaGUIElement);
				}
				if (teslaGUIElement.belongsToSet == MenuSet.ControlSet)
				{
					controlElements.Add(teslaGUIElement);
					// Only key-binding and toggle-mode buttons can be greyed out. The other
					// ControlSet elements stay usable whichever controller set is active.
					if (teslaGUIElement is TeslaGUIButton)
					{
						TeslaGUIButton teslaGUIButton = teslaGUIElement as TeslaGUIButton;
						if (teslaGUIButton.function == ButtonFunction.ChangeKeyBinding || teslaGUIButton.function == ButtonFunction.ChangeToggleCloakMode)
						{
							blockableButtons.Add(teslaGUIElement);
						}
					}
				}
				if (teslaGUIElement.belongsToSet == MenuSet.TimeChooseSet)
				{
					timeChooseElements.Add(teslaGUIElement);
				}
				if (teslaGUIElement.belongsToSet == MenuSet.AudioSet)
				{
					audioElements.Add(teslaGUIElement);
				}
				if (teslaGUIElement.belongsToSet == MenuSet.GraphicSet)
				{
					graphicsElements.Add(teslaGUIElement);
				}
				if (teslaGUIElement.belongsToSet == MenuSet.OverWrite)
				{
					overWriteElements.Add(teslaGUIElement);
				}
			}
		}
	}

	/// <summary>
	/// PopulateLists must run first, because the Populate* calls and HideKeyGreyOut walk the lists
	/// it fills. If several elements match, the last Resume button and the last container of each
	/// kind win.
	/// </summary>
	public void Start()
	{
		PopulateLists();
		TeslaGUIElement[] array = allMenuElements;
		foreach (TeslaGUIElement teslaGUIElement in array)
		{
			TeslaGUIButton button = teslaGUIElement.GetComponent<TeslaGUIButton>();
			if (button && button.function == ButtonFunction.Resume)
			{
				resumeGameButton = button;
			}
			TeslaGUIOther other = teslaGUIElement.GetComponent<TeslaGUIOther>();
			if (other)
			{
				if (other.specialType == SpecialElement.KeyBindContainer)
				{
					contCustomPlate = other;
				}
				if (other.specialType == SpecialElement.StandardContainer)
				{
					contStandardPlate = other;
				}
			}
		}
		HideKeyGreyOut();
		// With hideAll true the set argument is ignored. Every element outside the main and
		// in-game sets flips out silently, leaving only the first page to show.
		HideButtonSet(MenuSet.SlotSet, hideAll: true);
		PopulateSlotButtons();
		PopulateGraphicsButtons();
		PopulateAudioButtons();
		if (openAutomatically)
		{
			OpenMenu();
		}
	}

	/// <summary>
	/// Paused: the game clock is stopped and the in-game page appears after a short random delay.
	/// Main menu: the clock runs and the main page appears at once. In both cases, 0.2 s later, the
	/// current selection gets hover and input unlocks.
	/// </summary>
	public void OpenMenu()
	{
		if (pausedGame)
		{
			Time.timeScale = 0;
			activeButtonSet = MenuSet.InGameSet;
			ShowDelayedMainSet();
		}
		else
		{
			Time.timeScale = 1;
			activeButtonSet = MenuSet.MainSet;
			ShowButtonSet(activeButtonSet);
		}
		SettingsConfig.ApplyOtherSettings();
		// MouseOver reads currentlySelectedButton when the delay fires, not when it is queued, so
		// it sees the selection set up by ShowButtonSet.
		TimeDelayFramework.AddWithId(0.2f, timeDelayIdentifier, new CallableAction(delegate
		{
			MouseOver(currentlySelectedButton, null);
			allInputLocked = false;
		}));
	}

	/// <summary>
	/// loadGame is read later by SlotButton to decide between loading a slot and starting a new
	/// game in it.
	/// </summary>
	public void NewGame(TeslaGUIButton button)
	{
		loadGame = false;
		HideButtonSet(activeButtonSet, hideAll: false);
		ShowButtonSet(MenuSet.SlotSet);
	}

	public void LoadGame(TeslaGUIButton button)
	{
		loadGame = true;
		HideButtonSet(activeButtonSet, hideAll: false);
		ShowButtonSet(MenuSet.SlotSet);
	}

	public void Options(TeslaGUIButton button)
	{
		HideButtonSet(activeButtonSet, hideAll: false);
		ShowButtonSet(MenuSet.OptionSet);
	}

	public void ControlsMenu(TeslaGUIButton button)
	{
		// Binding labels are refreshed before the page flips in, so they match the active key
		// bindings.
		PopulateBindButtons();
		HideButtonSet(activeButtonSet, hideAll: false);
		ShowButtonSet(MenuSet.ControlSet);
	}

	public void GraphicsMenu(TeslaGUIButton button)
	{
		HideButtonSet(activeButtonSet, hideAll: false);
		ShowButtonSet(MenuSet.GraphicSet);
	}

	/// <summary>
	/// Only xIndex 20 and 21 mean anything here, as left and right. CheckKeyboardSelectionBox turns
	/// the flag into a step on its next call.
	/// </summary>
	public void SelectionArrow(TeslaGUIButton button)
	{
		if (button.xIndex == 20)
		{
			arrowButtonLeftPressed = true;
		}
		else if (button.xIndex == 21)
		{
			arrowButtonRightPressed = true;
		}
	}

	/// <summary>
	/// All six of these handlers share UseSelectionBox. What a left or right step changes depends
	/// on the selection box's own function, which CheckKeyboardSelectionBox checks.
	/// </summary>
	public void TotalVolume(TeslaGUIButton button)
	{
		UseSelectionBox(button);
	}

	public void FxVolume(TeslaGUIButton button)
	{
		UseSelectionBox(button);
	}

	public void AmbienceVolume(TeslaGUIButton button)
	{
		UseSelectionBox(button);
	}

	public void MusicVolume(TeslaGUIButton button)
	{
		UseSelectionBox(button);
	}

	public void ChangeResolution(TeslaGUIButton button)
	{
		UseSelectionBox(button);
	}

	public void CustomLanguage(TeslaGUIButton button)
	{
		UseSelectionBox(button);
	}

	/// <summary>
	/// A second activation while a box is open closes it. Otherwise input locks, the box's
	/// selectors animate in, and after the time SelectorsInn returns the box takes over: input
	/// routes to CheckKeyboardSelectionBox and selection narrows to the box and its two arrows.
	/// </summary>
	private void UseSelectionBox(TeslaGUIButton button)
	{
		if (inSelectionBox)
		{
			currentlySelectedButton = activeSelectionBox;
			EndSelectionMode();
			return;
		}
		allInputLocked = true;
		activeSelectionBox = button.GetComponent<TeslaGUISelectionBox>();
		activeSelectionBox.noMouseOver = true;
		float time = activeSelectionBox.SelectorsInn();
		TimeDelayFramework.AddWithId(time, timeDelayIdentifier, new CallableAction(delegate
		{
			inSelectionBox = true;
			mousePushSelectionDown = true;
			// Only the list reference is kept. EndSelectionMode restores this same object.
			oldSelectionBoxTempElements = activeSelectionElements;
			Boo.Lang.List<TeslaGUIElement> list = new Boo.Lang.List<TeslaGUIElement>();
			list.Add(activeSelectionBox);
			list.Add(activeSelectionBox.leftButton);
			list.Add(activeSelectionBox.rightButton);
			activeSelectionElements = list;
		}));
	}

	/// <summary>
	/// Relabels every button and translator for the current language, then recomputes the slot
	/// labels, which depend on save contents. An empty slot gets T.Empty; for the others, a
	/// LoadPassively callback fills in the scene name.
	/// </summary>
	public void RedoLanguage()
	{
		TeslaGUIElement[] array = allMenuElements;
		foreach (TeslaGUIElement teslaGUIElement in array)
		{
			TeslaGUIButton component = teslaGUIElement.GetComponent<TeslaGUIButton>();
			if ((bool)component)
			{
				component.RedoLanguage();
			}
		}
		Translator[] translators = allTranslators;
		for (int i = 0; i < translators.Length; i++)
		{
			translators[i].RedoLanguage();
		}
		using IEnumerator<TeslaGUIElement> enumerator = slotElements.GetEnumerator();
		while (enumerator.MoveNext())
		{
			TeslaGUIElement current = enumerator.Current;
			TeslaGUIButton button = current.GetComponent<TeslaGUIButton>();
			if ((bool)button && button.function == ButtonFunction.SlotButton)
			{
				if (SavedGame.IsEmptySavedGame(button.slotNumber))
				{
					button.textContainer.text = T.Empty;
				}
				SavedGame.LoadPassively(button.slotNumber, delegate(SavedGameState saveState)
				{
					button.textContainer.text = T.get_SceneName(saveState.sceneIndex);
				});
			}
		}
	}

	/// <summary>
	/// Only the flag and label change here. The value reaches the screen only when
	/// ApplyGraphicsSettings saves it.
	/// </summary>
	public void ToggleFullScreen(TeslaGUIButton button)
	{
		// Both click paths lock input before calling Function, so a handler that finishes at once
		// has to unlock it again.
		allInputLocked = false;
		isFullScreen = !isFullScreen;
		if (isFullScreen)
		{
			button.textContainer.text = T.Fullscreen;
		}
		else
		{
			button.textContainer.text = T.Windowed;
		}
	}

	public void AudioMenu(TeslaGUIButton button)
	{
		HideButtonSet(activeButtonSet, hideAll: false);
		PopulateAudioButtons();
		ShowButtonSet(MenuSet.AudioSet);
	}

	/// <summary>
	/// Application.Quit is ignored in the editor, so there the handler only unlocks input.
	/// </summary>
	public void Exit(TeslaGUIButton button)
	{
		if (Application.isEditor)
		{
			allInputLocked = false;
		}
		else
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// Works only while paused. The loader deactivates the menu and this object's parent GameObject
	/// is destroyed along with everything under it.
	/// </summary>
	public void Resume(TeslaGUIButton button)
	{
		if (pausedGame)
		{
			activeMenuLoader.DeactivateMenu();
			UnityEngine.Object.Destroy(base.transform.parent.gameObject);
		}
	}

	/// <summary>
	/// On a top-level page Escape resumes the game; on any deeper page it goes back one page.
	/// </summary>
	public void EscapePushedInGame()
	{
		if (activeButtonSet == MenuSet.InGameSet || activeButtonSet == MenuSet.MainSet)
		{
			Resume(null);
		}
		else
		{
			Back(null);
		}
	}

	public void Back(TeslaGUIButton button)
	{
		// Plays the back sound, then swaps the current page for its parent page.
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.back, SoundPriority.Menu);
		HideButtonSet(activeButtonSet, hideAll: false);
		ShowButtonSet(TeslaGUILookup.GetParent(activeButtonSet));
	}

	/// <summary>
	/// Turns the resolution index into a width and height and saves it together with the
	/// fullscreen, light and vSync fields.
	/// </summary>
	public void ApplyGraphicsSettings(TeslaGUIButton button)
	{
		Resolution[] resolutions = Screen.resolutions;
		Resolution resolution = resolutions[Boo.Lang.Runtime.RuntimeServices.NormalizeArrayIndex(resolutions, currentResolution)];
		SettingsConfig.SaveGraphicsSettings(resolution.width, resolution.height, isFullScreen, currentLightLevel, vSync);
		allInputLocked = false;
	}

	/// <summary>
	/// The clock is restored to 1, since a paused game stopped it, and level 0 is loaded half a
	/// second later while the fades run.
	/// </summary>
	public void GoToMainMenu(TeslaGUIButton button)
	{
		CameraController.FadeIn(1f, 2f, true);
		cover.FadeInn(2f);
		Time.timeScale = 1f;
		MenuPrefabLoader.loader.inGame = false;
		MenuPrefabLoader.loader.DeactivateMap();
		TimeDelayFramework.AddWithId(0.5f, timeDelayIdentifier, new CallableAction(delegate
		{
			Application.LoadLevel(0);
		}));
	}

	public void ToggleVSync(TeslaGUIButton button)
	{
		vSync = !vSync;
		if (vSync)
		{
			button.textContainer.text = T.VSyncOn;
		}
		else
		{
			button.textContainer.text = T.VSyncOff;
		}
		allInputLocked = false;
	}

	/// <summary>
	/// Cycles 0→1→2→0 and relabels. For example, level 2 becomes 0 and shows T.LightsBest. A value
	/// outside 0 to 2 is left unchanged.
	/// </summary>
	public void ChangeLightQuality(TeslaGUIButton button)
	{
		allInputLocked = false;
		if (currentLightLevel == 0)
		{
			currentLightLevel = 1;
		}
		else if (currentLightLevel == 1)
		{
			currentLightLevel = 2;
		}
		else if (currentLightLevel == 2)
		{
			currentLightLevel = 0;
		}
		button.textContainer.text = this[currentLightLevel];
	}

	/// <summary>
	/// Reached after the player confirms overwriting an occupied slot. Demo builds start a fresh
	/// game at once; other builds go to the time chooser.
	/// </summary>
	public void OverWrite(TeslaGUIButton button)
	{
		HideButtonSet(activeButtonSet, hideAll: false);
		if (BuildConfig.demo)
		{
			SavedGame.NewGame(chosenButtonNumber);
			DemoStartGame();
		}
		else
		{
			DisplayTimeChooser();
		}
	}

	/// <summary>
	/// Three outcomes. Loading an occupied slot fades straight into the saved game. An empty slot,
	/// in either mode, starts a new game. Starting a new game in an occupied slot shows the
	/// OverWrite page. For example, loadGame false with slot 2 occupied leads to the OverWrite
	/// page.
	/// </summary>
	public void SlotButton(TeslaGUIButton button)
	{
		HideButtonSet(activeButtonSet, hideAll: false);
		chosenButtonNumber = button.slotNumber;
		bool emptySlot = false;
		if (SavedGame.IsEmptySavedGame(chosenButtonNumber))
		{
			emptySlot = true;
		}
		if (loadGame && !emptySlot)
		{
			allInputLocked = true;
			SetTimeFromSave(chosenButtonNumber);
			Screen.showCursor = false;
			FadeIn();
		}
		else if (emptySlot)
		{
			if (BuildConfig.demo)
			{
				SavedGame.NewGame(chosenButtonNumber);
				DemoStartGame();
			}
			else
			{
				DisplayTimeChooser();
			}
		}
		else
		{
			ShowButtonSet(MenuSet.OverWrite);
		}
	}

	public void DemoStartGame()
	{
		allInputLocked = true;
		SetTimeFromSave(chosenButtonNumber);
		Screen.showCursor = false;
		FadeIn();
	}

	/// <summary>
	/// Creates the save with the chosen multiplier and copies it to the clock through
	/// SetTimeFromSave before the intro runs. The menu is destroyed 0.4 s later.
	/// </summary>
	public void NewGameWithTimeMultiplier(TeslaGUIButton button)
	{
		Screen.showCursor = false;
		SavedGame.NewGame(chosenButtonNumber, button.timeMultiplier);
		SetTimeFromSave(chosenButtonNumber);
		IntroSequence();
		DestroyMenu(0.4f);
	}

	/// <summary>
	/// When the highest allowed multiplier is 1 there is nothing to choose, so the intro starts at
	/// normal speed without showing the time page.
	/// </summary>
	public void DisplayTimeChooser()
	{
		int maxTimeMultiplier = SettingsConfig.GetMaxTimeMultiplier();
		if (maxTimeMultiplier == 1)
		{
			allInputLocked = true;
			Time.timeScale = 1f;
			IntroSequence();
			DestroyMenu(0.4f);
		}
		else
		{
			ShowButtonSet(MenuSet.TimeChooseSet);
		}
	}

	/// <summary>
	/// Copies the slot's multiplier both to MenuPrefabLoader.timeSetting and to Time.timeScale.
	/// </summary>
	public void SetTimeFromSave(int saveSlot)
	{
		SavedGame.Load(saveSlot, delegate(SavedGameState s)
		{
			MenuPrefabLoader.timeSetting = s.timeMultiplier;
			Time.timeScale = s.timeMultiplier;
		});
	}

	/// <summary>
	/// Flips out every non-main element silently and hands control to IntroMenuTrigger.
	/// </summary>
	public void IntroSequence()
	{
		Screen.showCursor = false;
		SavedGame.NewGame(chosenButtonNumber);
		HideButtonSet(activeButtonSet, hideAll: true);
		IntroMenuTrigger.trigger.TriggerFromMenu();
	}

	/// <summary>
	/// Switches the controller preset and lets TeslagradInput adjust suit toggling for it. It then
	/// relabels the bindings, saves the choice as an int and re-applies the grey-out.
	/// </summary>
	public void ChangeControllerSet(TeslaGUIButton button)
	{
		TeslagradInput.ChangeControllerSetTo(button.controllerSet);
		TeslagradInput.TurnOffSuitToggleIfNecessary();
		PopulateBindButtons();
		SettingsConfig.SaveControlChoice((int)TeslagradInput.currentControllerSet);
		SetKeyGreyOut();
		allInputLocked = false;
	}

	public void HideKeyGreyOut()
	{
		using IEnumerator<TeslaGUIElement> enumerator = blockableButtons.GetEnumerator();
		while (enumerator.MoveNext())
		{
			TeslaGUIElement current = enumerator.Current;
			current.isBlocked = false;
		}
	}

	/// <summary>
	/// A preset other than Custom blocks every key-binding button. Under Custom, suitToggleMode
	/// decides: with toggling on, OnlyWhenSuitToggling buttons unblock and OnlyWhenNotSuitToggling
	/// ones are blocked, and the reverse with toggling off. Buttons in any other mode unblock.
	/// </summary>
	public void SetKeyGreyOut()
	{
		bool customSet = TeslagradInput.currentControllerSet == ControllerSet.Custom;
		using IEnumerator<TeslaGUIElement> enumerator = blockableButtons.GetEnumerator();
		while (enumerator.MoveNext())
		{
			TeslaGUIElement current = enumerator.Current;
			if (customSet)
			{
				bool suitToggling = TeslagradInput.IsUsingSuitToggle();
				if (current.suitToggleMode == TeslaGUIElement.SuitToggleMode.OnlyWhenSuitToggling)
				{
					current.isBlocked = !suitToggling;
				}
				else if (current.suitToggleMode == TeslaGUIElement.SuitToggleMode.OnlyWhenNotSuitToggling)
				{
					current.isBlocked = suitToggling;
				}
				else
				{
					current.isBlocked = false;
				}
			}
			else
			{
				current.isBlocked = true;
			}
		}
	}

	/// <summary>
	/// Flips the active state of the button's objectsToActivateFromScript every 0.5 s until
	/// stopBlinkingKey is set. It uses plain Add, so these calls carry no timeDelayIdentifier.
	/// </summary>
	public void BlinkKeyChangeTint(TeslaGUIButton button)
	{
		if (!stopBlinkingKey)
		{
			GameObject[] array = button.objectsToActivateFromScript;
			for (int i = 0; i < array.Length; i++)
			{
				GameObject gameObject = array[i];
				gameObject.SetActive(!gameObject.activeSelf);
			}
			TimeDelayFramework.Add(0.5f, new CallableAction(delegate
			{
				BlinkKeyChangeTint(button);
			}));
		}
	}

	public void ChangeToggleCloakMode(TeslaGUIButton button)
	{
		allInputLocked = false;
		// wasSuitToggling holds the mode from before the toggle, so blocking follows the new mode.
		// For example, turning toggling on (wasSuitToggling false) unblocks the OnlyWhenSuitToggling
		// buttons.
		bool wasSuitToggling = TeslagradInput.IsUsingSuitToggle();
		TeslagradInput.UseSuitToggle(!wasSuitToggling);
		TeslaGUIElement[] array = allMenuElements;
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].belongsToSet == MenuSet.ControlSet && array[i] is TeslaGUIButton)
			{
				button = array[i] as TeslaGUIButton;
				if (button.suitToggleMode == TeslaGUIElement.SuitToggleMode.OnlyWhenSuitToggling)
				{
					button.isBlocked = wasSuitToggling;
				}
				else if (button.suitToggleMode == TeslaGUIElement.SuitToggleMode.OnlyWhenNotSuitToggling)
				{
					button.isBlocked = !wasSuitToggling;
				}
			}
		}
		// The new toggle mode is saved along with the current bindings, and the toggle label is
		// refreshed.
		SettingsConfig.SaveCustomControls(TeslagradInput.activeKeyBindings.ToIntArray());
		PopulateBindButtons();
	}

	/// <summary>
	/// Polls by rescheduling itself every 0.05 s with input locked until a key or axis arrives.
	/// Mouse0, Return and KeypadEnter are never captured, and among held keys the last one in
	/// KeyCode enum order wins. The first joystick axis past ±0.5 wins, and an axis takes priority
	/// over a key. Under a preset other than Custom it only unlocks input.
	/// </summary>
	public void ChangeKeyBinding(TeslaGUIButton button)
	{
		if (TeslagradInput.currentControllerSet == ControllerSet.Custom)
		{
			if (stopBlinkingKey)
			{
				stopBlinkingKey = false;
				BlinkKeyChangeTint(button);
			}
			allInputLocked = true;
			KeyCode keyPressed = KeyCode.None;
			int axisCode = 0;
			string axisPressed = string.Empty;
			IEnumerator enumerator = Enum.GetValues(typeof(KeyCode)).GetEnumerator();
			while (enumerator.MoveNext())
			{
				KeyCode keyCode = (KeyCode)enumerator.Current;
				switch (keyCode)
				{
				default:
					if (Input.GetKey(keyCode))
					{
						keyPressed = keyCode;
					}
					break;
				case KeyCode.Mouse0:
				case KeyCode.KeypadEnter:
				case KeyCode.Return:
					break;
				}
			}
			bool axisMoved = false;
			string[] joysticks = TeslagradInput.joysticks;
			for (int i = 0; i < joysticks.Length; i++)
			{
				float axis = Input.GetAxis(joysticks[i]);
				if (axis != 0f && (axis > 0.5f || axis < -0.5f))
				{
					axisMoved = true;
					axisPressed = AxisName(joysticks[i], axis > 0.5f);
					// Axis codes are encoded as 7000 + 2 × n, plus 1 for the negative direction,
					// where n is the number parsed from the axis name after its first three
					// characters. For example, n = 3 pushed to -0.8 gives 7000 + 6 + 1 = 7007.
					// PopulateBindButtons decodes this range.
					axisCode = checked(int.Parse(joysticks[i].Remove(0, 3)) * 2);
					if (axis < -0.5f)
					{
						axisCode = checked(axisCode + 1);
					}
					axisCode = checked(axisCode + 7000);
					break;
				}
			}
			// Polling continues when nothing is pressed, or when the jump key or Return is seen
			// while the select press that opened the rebind is still held. This stops that same
			// press from becoming the new binding.
			if (keyPressed == KeyCode.None && !axisMoved || ((keyPressed == (KeyCode)TeslagradInput.activeKeyBindings.jump || keyPressed == (KeyCode)TeslagradInput.activeKeyBindings.jumpAlt) && selectButtonDown) || (keyPressed == KeyCode.Return && selectButtonDown))
			{
				TimeDelayFramework.AddWithId(0.05f, timeDelayIdentifier, new CallableAction(delegate
				{
					ChangeKeyBinding(button);
				}));
				return;
			}
			allInputLocked = false;
			stopBlinkingKey = true;
			// Every edge flag is set to held, so the key just captured cannot also navigate or
			// select until it is released.
			upButtonDown = true;
			downButtonDown = true;
			leftButtonDown = true;
			rightButtonDown = true;
			selectButtonDown = true;
			if (axisMoved)
			{
				button.textContainer.text = axisPressed;
				TeslagradInput.config.SetThisKey(button.inputFunc, axisCode);
			}
			else
			{
				button.textContainer.text = KeyCodeName(keyPressed);
				TeslagradInput.config.SetThisKey(button.inputFunc, (int)keyPressed);
			}
			SettingsConfig.SaveCustomControls(TeslagradInput.activeKeyBindings.ToIntArray());
		}
		else
		{
			allInputLocked = false;
		}
	}

	/// <summary>
	/// Builds the first three characters, " A", the fourth character, then + or -. For an axis name
	/// "abc5" that is positive, the result is "abc A5+".
	/// </summary>
	public string AxisName(string axis, bool isPositive)
	{
		return Boo.Lang.Runtime.RuntimeServices.Mid(axis, 0, 3) + " A" + axis[3] + ((!isPositive) ? "-" : "+");
	}

	/// <summary>
	/// Upper-cases the first letter. A name that starts with "Joystick" becomes "Joy B" followed by
	/// the text from index 15 on; any other name is returned as is.
	/// </summary>
	public string KeyCodeName(KeyCode code)
	{
		string text = code.ToString();
		text = char.ToUpper(text[0]) + text.Substring(1);
		string result;
		if (Boo.Lang.Runtime.RuntimeServices.Mid(text, 0, 8) == "Joystick")
		{
			string text2 = text.Substring(15);
			result = "Joy B" + text2;
		}
		else
		{
			result = text;
		}
		return result;
	}

	/// <summary>
	/// Any set other than the two standard presets is labelled T.Custom.
	/// </summary>
	public string GetControllerButtonText()
	{
		string result = null;
		switch (TeslagradInput.currentControllerSet)
		{
		case ControllerSet.Standard:
			result = T.Standard;
			break;
		case ControllerSet.StandardAlt:
			result = T.StandardAlt;
			break;
		default:
			result = T.Custom;
			break;
		}
		return result;
	}

	public bool inControlsMenu
	{
		get
		{
			return activeButtonSet == MenuSet.ControlSet;
		}
	}

	/// <summary>
	/// Makes bSet the active page and flips its elements in. The ControlSet page leaves both
	/// container plates out of the flip. After a random delay it shows the custom plate and applies
	/// the grey-out; the standard plate is not shown here. Every page then selects the element at
	/// (0,0) or, failing that, the first one below (0,0).
	/// </summary>
	public void ShowButtonSet(MenuSet bSet)
	{
		activeButtonSet = bSet;
		if (bSet == MenuSet.MainSet || bSet == MenuSet.InGameSet)
		{
			FlipTheseIn(mainElements, addAllToSelection: true);
		}
		else if (bSet == MenuSet.SlotSet)
		{
			FlipTheseIn(slotElements, addAllToSelection: true);
		}
		else if (bSet == MenuSet.OptionSet)
		{
			FlipTheseIn(optionElements, addAllToSelection: true);
		}
		else if (bSet == MenuSet.ControlSet)
		{
			// Unlike the other pages, the control page builds its selection list by hand, because
			// the plates must be left out of the flip-in list but still count among
			// activeElements.
			activeElements = controlElements.ToArray();
			activeSelectionElements.Clear();
			TeslaGUIElement[] array = activeElements;
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].isSelectable)
				{
					activeSelectionElements.Add(array[i]);
				}
			}
			Boo.Lang.List<TeslaGUIElement> list = new Boo.Lang.List<TeslaGUIElement>();
			using (IEnumerator<TeslaGUIElement> enumerator = controlElements.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					TeslaGUIElement current = enumerator.Current;
					bool flipIn = true;
					TeslaGUIOther other = current.GetComponent<TeslaGUIOther>();
					if (other && (other.specialType == SpecialElement.KeyBindContainer || other.specialType == SpecialElement.StandardContainer))
					{
						flipIn = false;
					}
					if (flipIn)
					{
						list.Add(current);
					}
				}
			}
			FlipTheseIn(list, addAllToSelection: false);
			TimeDelayFramework.AddWithId(rand.Next(0, 20) / 100f, timeDelayIdentifier, new CallableAction(delegate
			{
				contCustomPlate.OnFlipIn();
				SetMeshTo(contCustomPlate, turnOn: true);
				SetKeyGreyOut();
			}));
		}
		else if (bSet == MenuSet.TimeChooseSet)
		{
			FlipTheseIn(timeChooseElements, addAllToSelection: true);
		}
		else if (bSet == MenuSet.AudioSet)
		{
			FlipTheseIn(audioElements, addAllToSelection: true);
		}
		else if (bSet == MenuSet.GraphicSet)
		{
			PopulateGraphicsButtons();
			FlipTheseIn(graphicsElements, addAllToSelection: true);
		}
		else if (bSet == MenuSet.OverWrite)
		{
			FlipTheseIn(overWriteElements, addAllToSelection: true);
		}
		currentlySelectedButton = GetElementWithIndex(0, 0);
		if (!currentlySelectedButton)
		{
			currentlySelectedButton = GetNextElementInDirection(SelectDirection.Down, null);
		}
		if (!currentlySelectedButton)
		{
			Debug.LogError("Something has gone seriously wrong");
		}
		// Previous and current are the same element, so MouseOver ends the hover on it and starts
		// it again, which plays both hover sounds.
		previousMouseOverButton = currentlySelectedButton;
		MouseOver(currentlySelectedButton, previousMouseOverButton);
		// Drops a null entry from the selection list.
		activeSelectionElements.Remove(null);
	}

	/// <summary>
	/// With addAllToSelection, the page's elements replace both activeElements and the selection
	/// list, keeping only selectable ones in the latter. Each element then flips in after its own
	/// random delay, and input unlocks when the last animation should have ended. For example,
	/// delays 0.05 and 0.12 with animation lengths 0.30 and 0.25 end at 0.35 and 0.37, so input
	/// unlocks at 0.37 s.
	/// </summary>
	public void FlipTheseIn(Boo.Lang.List<TeslaGUIElement> elements, bool addAllToSelection)
	{
		if (addAllToSelection)
		{
			activeElements = elements.ToArray();
			activeSelectionElements.Clear();
			using (IEnumerator<TeslaGUIElement> enumerator = elements.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					TeslaGUIElement current = enumerator.Current;
					if (current.isSelectable)
					{
						activeSelectionElements.Add(current);
					}
				}
			}
		}
		float unlockDelay = 0f;
		using IEnumerator<TeslaGUIElement> enumerator2 = elements.GetEnumerator();
		while (enumerator2.MoveNext())
		{
			TeslaGUIElement element = enumerator2.Current;
			// Next(0, 20) yields 0 to 19, so each delay falls between 0 and 0.19 s.
			float delay = rand.Next(0, 20) / 100f;
			float flipInAnimLength = element.GetFlipInAnimLength();
			float finishTime = flipInAnimLength + delay;
			if (!(finishTime <= unlockDelay))
			{
				unlockDelay = finishTime;
			}
			TimeDelayFramework.AddWithId(delay, timeDelayIdentifier, new CallableAction(delegate
			{
				element.OnFlipIn();
			}));
		}
		TimeDelayFramework.AddWithId(unlockDelay, timeDelayIdentifier, new CallableAction(delegate
		{
			allInputLocked = false;
		}));
	}

	public void ShowDelayedMainSet()
	{
		// Next(10) yields 0 to 9, for a delay of 0 to 0.09 s.
		TimeDelayFramework.AddWithId(rand.Next(10) / 100f, timeDelayIdentifier, new CallableAction(delegate
		{
			ShowButtonSet(activeButtonSet);
		}));
	}

	/// <summary>
	/// With hideAll, every element outside the main and in-game sets flips out silently, whatever
	/// bSet is. Otherwise only bSet's list flips out, with sound. A set not listed here, such as
	/// TimeChooseSet, hides nothing.
	/// </summary>
	public void HideButtonSet(MenuSet bSet, bool hideAll)
	{
		if (hideAll)
		{
			TeslaGUIElement[] array = allMenuElements;
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].belongsToSet != MenuSet.MainSet && array[i].belongsToSet != MenuSet.InGameSet)
				{
					array[i].OnFlipOut(silent: true);
				}
			}
		}
		else if (bSet == MenuSet.MainSet || bSet == MenuSet.InGameSet)
		{
			using IEnumerator<TeslaGUIElement> enumerator = mainElements.GetEnumerator();
			while (enumerator.MoveNext())
			{
				TeslaGUIElement current = enumerator.Current;
				current.OnFlipOut(silent: false);
			}
		}
		else if (bSet == MenuSet.SlotSet)
		{
			using IEnumerator<TeslaGUIElement> enumerator = slotElements.GetEnumerator();
			while (enumerator.MoveNext())
			{
				TeslaGUIElement current = enumerator.Current;
				current.OnFlipOut(silent: false);
			}
		}
		else if (bSet == MenuSet.OptionSet)
		{
			using IEnumerator<TeslaGUIElement> enumerator = optionElements.GetEnumerator();
			while (enumerator.MoveNext())
			{
				TeslaGUIElement current = enumerator.Current;
				current.OnFlipOut(silent: false);
			}
		}
		else if (bSet == MenuSet.ControlSet)
		{
			using IEnumerator<TeslaGUIElement> enumerator = controlElements.GetEnumerator();
			while (enumerator.MoveNext())
			{
				TeslaGUIElement current = enumerator.Current;
				current.OnFlipOut(silent: false);
			}
		}
		else if (bSet == MenuSet.AudioSet)
		{
			using IEnumerator<TeslaGUIElement> enumerator = audioElements.GetEnumerator();
			while (enumerator.MoveNext())
			{
				TeslaGUIElement current = enumerator.Current;
				current.OnFlipOut(silent: false);
			}
		}
		else if (bSet == MenuSet.GraphicSet)
		{
			using IEnumerator<TeslaGUIElement> enumerator = graphicsElements.GetEnumerator();
			while (enumerator.MoveNext())
			{
				TeslaGUIElement current = enumerator.Current;
				current.OnFlipOut(silent: false);
			}
		}
		else if (bSet == MenuSet.OverWrite)
		{
			using IEnumerator<TeslaGUIElement> enumerator = overWriteElements.GetEnumerator();
			while (enumerator.MoveNext())
			{
				TeslaGUIElement current = enumerator.Current;
				current.OnFlipOut(silent: false);
			}
		}
	}

	/// <summary>
	/// Converts the mouse point into the element's local space. It counts as a hit when both |x|
	/// and |y| are at most 0.6, so the hit square scales with the object's transform. For example,
	/// local (0.5, -0.7) misses.
	/// </summary>
	public bool PointOnButton(Vector3 mouseWorldPos, GameObject incGameObject)
	{
		Vector3 vector = incGameObject.transform.InverseTransformPoint(mouseWorldPos);
		if (Mathf.Max(Mathf.Abs(vector.x), Mathf.Abs(vector.y)) > 0.6f)
		{
			return false;
		}
		return true;
	}

	public void SetMeshTo(TeslaGUIElement button, bool turnOn)
	{
		SetMeshTo(button.gameObject, turnOn);
	}

	/// <summary>
	/// Turns every MeshRenderer under the object on or off together, the object's own renderer
	/// included.
	/// </summary>
	public void SetMeshTo(GameObject button, bool turnOn)
	{
		MeshRenderer[] componentsInChildren = button.gameObject.transform.GetComponentsInChildren<MeshRenderer>();
		if (turnOn)
		{
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				componentsInChildren[i].enabled = true;
			}
		}
		else
		{
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				componentsInChildren[i].enabled = false;
			}
		}
	}

	public void CanMouseOverController(bool turnOn)
	{
		if (turnOn)
		{
			canMouseOver = true;
		}
		else
		{
			canMouseOver = false;
		}
	}

	/// <summary>
	/// Sends an ambience command for controller M1 with volume 0 and 1.5 s fade times, then fades
	/// the cover and camera. After 1.5 s it starts loading the slot's level and allows
	/// self-destruction.
	/// </summary>
	public void FadeIn()
	{
		AmbienceTriggerCommand ambienceTriggerCommand = new AmbienceTriggerCommand();
		ambienceTriggerCommand.controllerIndex = AmbienceControllerIndex.M1;
		ambienceTriggerCommand.name = string.Empty;
		ambienceTriggerCommand.volume = 0f;
		ambienceTriggerCommand.priority = default(AmbiencePriority);
		ambienceTriggerCommand.fadeInTime = 1.5f;
		ambienceTriggerCommand.cancelFadeOutTime = 1.5f;
		ambienceTriggerCommand.duration = 0f;
		ambienceTriggerCommand.onlyOnce = false;
		AmbienceController.Command(ambienceTriggerCommand);
		cover.FadeInn(2f);
		CameraController.FadeIn(2f, 2f, true);
		TimeDelayFramework.AddWithId(1.5f, timeDelayIdentifier, new CallableAction(delegate
		{
			LoadLevel(chosenButtonNumber);
			canDestroySelf = true;
		}));
	}

	/// <summary>
	/// After waitFor seconds the loader switches to its in-game state and the whole menu scene
	/// object is destroyed.
	/// </summary>
	public void DestroyMenu(float waitFor)
	{
		TimeDelayFramework.AddWithId(waitFor, timeDelayIdentifier, new CallableAction(delegate
		{
			MenuPrefabLoader.loader.InGameActive();
			UnityEngine.Object.Destroy(menuSceneParent);
		}));
	}

	/// <summary>
	/// Selection-box input runs only while input is locked, because UseSelectionBox locks it. The
	/// menu is torn down once the loaded scene has received the player and the fade step has
	/// allowed it.
	/// </summary>
	public void Update()
	{
		if (!allInputLocked)
		{
			CheckMouse();
			CheckKeyboard();
		}
		else if (inSelectionBox)
		{
			CheckKeyboardSelectionBox();
		}
		if (loadingOp != null && loadingOp.isDone && !jumpingIntoGameMode)
		{
			jumpingIntoGameMode = true;
			using List<Scene>.Enumerator enumerator = Scene.allScenes.GetEnumerator();
			while (enumerator.MoveNext())
			{
				Scene current = enumerator.Current;
				if (current.gameObject.name == sceneToLoad)
				{
					JumpIntoGameMode(current);
					break;
				}
			}
		}
		if (canDestroySelf && willDestroySelf)
		{
			canDestroySelf = false;
			StartCoroutine(FadeOutAndDestroyWhenScenesReady());
		}
	}

	/// <summary>
	/// Waits one fixed update and then until SceneLoader reports no scene loading. It then fades
	/// camera and cover out, hides the meshes of the shown page, and destroys the menu 0.5 s later.
	/// </summary>
	public IEnumerator FadeOutAndDestroyWhenScenesReady()
	{
		yield return new WaitForFixedUpdate();
		while (SceneLoader.AnyLoading())
		{
			yield return null;
		}
		CameraController.FadeOut();
		cover.FadeOut();
		TeslaGUIElement[] array = activeElements;
		for (int i = 0; i < array.Length; i++)
		{
			SetMeshTo(array[i], turnOn: false);
		}
		DestroyMenu(0.5f);
	}

	/// <summary>
	/// Returns true when a fresh click lands on no selectable element, which
	/// CheckKeyboardSelectionBox treats as a click outside. Hover is updated only when the pointer
	/// is over an element and has moved by more than 1 in MouseDelta's units, or on a fresh click.
	/// MouseDelta, which also resets mouseOldPos, runs only when MouseOverAnyButton is true.
	/// </summary>
	public bool CheckMouse()
	{
		bool result = false;
		bool mousePressed = Input.GetKey(KeyCode.Mouse0);
		if (!mousePressed && mouseButtonDown)
		{
			mouseButtonDown = false;
		}
		UpdateMousePos();
		if ((MouseOverAnyButton() && MouseDelta() > 1f) || (mousePressed && !mouseButtonDown))
		{
			TeslaGUIElement[] array = activeSelectionElements.ToArray();
			bool onElement = false;
			for (int i = 0; i < array.Length; i++)
			{
				bool onButton = PointOnButton(mouseWorldPos, array[i].objectWithMainMesh);
				// Blocked elements cannot be hovered or clicked, even when the pointer is on them.
				if (!onButton || array[i].isBlocked)
				{
					continue;
				}
				onElement = true;
				if (array[i] != previousMouseOverButton)
				{
					MouseOver(array[i], previousMouseOverButton);
				}
				currentlySelectedButton = array[i];
				if (mousePressed && !mouseButtonDown)
				{
					allInputLocked = true;
					float hoverOffTime = array[i].OnMouseOverEnd(clicked: true);
					if (hoverOffTime > 0f)
					{
						// When the element plays a hover-off animation, previousMouseOverButton is
						// cleared so the next hover change does not end its hover again.
						previousMouseOverButton = null;
					}
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.clicked, SoundPriority.Menu);
					array[i].Function();
					// One click activates at most one element, the first hit in list order.
					break;
				}
				previousMouseOverButton = array[i];
			}
			if (!onElement && mousePressed && !mouseButtonDown)
			{
				result = true;
			}
			// Leaving every element ends the hover and clears the selection. The next key press
			// only restores a selection, through GetCurrentSelected.
			if (!onElement)
			{
				if (previousMouseOverButton && !onElement)
				{
					previousMouseOverButton.OnMouseOverEnd(clicked: false);
				}
				else if (currentlySelectedButton && !onElement)
				{
					currentlySelectedButton.OnMouseOverEnd(clicked: false);
				}
				currentlySelectedButton = null;
				previousMouseOverButton = null;
			}
		}
		if (mousePressed)
		{
			mouseButtonDown = true;
		}
		return result;
	}

	/// <summary>
	/// Escape, or the blink input in the other hardware mode, goes back one page except on a
	/// top-level page. Direction keys move one step per press. When several directions start on the
	/// same frame, the last one checked, in the order up, down, left, right, wins.
	/// </summary>
	public void CheckKeyboard()
	{
		if (Input.GetKeyDown(KeyCode.Escape) || (TeslagradInput.GetKey(InputType.Blink) && BuildConfig.hardwareMode == HardwareMode.WiiU))
		{
			if (activeButtonSet != MenuSet.InGameSet && activeButtonSet != MenuSet.MainSet)
			{
				Back(null);
			}
		}
		TeslaGUIElement nextElement = null;
		bool upHeld = false;
		if (Input.GetKeyDown(KeyCode.UpArrow) || TeslagradInput.GetKey(InputType.MoveUp))
		{
			upHeld = true;
		}
		if (upHeld && !upButtonDown)
		{
			upButtonDown = true;
			// When nothing is selected, the first press only restores a selection and does not
			// move it.
			if (!GetCurrentSelected())
			{
				nextElement = GetNextElementInDirection(SelectDirection.Up, currentlySelectedButton);
			}
		}
		else if (upButtonDown && !upHeld)
		{
			upButtonDown = false;
		}
		bool downHeld = false;
		if (Input.GetKeyDown(KeyCode.DownArrow) || TeslagradInput.GetKey(InputType.MoveDown))
		{
			downHeld = true;
		}
		if (downHeld && !downButtonDown)
		{
			downButtonDown = true;
			if (!GetCurrentSelected())
			{
				nextElement = GetNextElementInDirection(SelectDirection.Down, currentlySelectedButton);
			}
		}
		else if (downButtonDown && !downHeld)
		{
			downButtonDown = false;
		}
		bool leftHeld = false;
		if (Input.GetKeyDown(KeyCode.LeftArrow) || TeslagradInput.GetKey(InputType.MoveLeft))
		{
			leftHeld = true;
		}
		if (leftHeld && !leftButtonDown)
		{
			leftButtonDown = true;
			if (!GetCurrentSelected())
			{
				nextElement = GetNextElementInDirection(SelectDirection.Left, currentlySelectedButton);
			}
		}
		else if (leftButtonDown && !leftHeld)
		{
			leftButtonDown = false;
		}
		bool rightHeld = false;
		if (Input.GetKeyDown(KeyCode.RightArrow) || TeslagradInput.GetKey(InputType.MoveRight))
		{
			rightHeld = true;
		}
		if (rightHeld && !rightButtonDown)
		{
			rightButtonDown = true;
			if (!GetCurrentSelected())
			{
				nextElement = GetNextElementInDirection(SelectDirection.Right, currentlySelectedButton);
			}
		}
		else if (rightButtonDown && !rightHeld)
		{
			rightButtonDown = false;
		}
		if (nextElement)
		{
			MouseOver(nextElement, currentlySelectedButton);
			currentlySelectedButton = nextElement;
			previousMouseOverButton = nextElement;
		}
		bool selectHeld = false;
		if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter) || TeslagradInput.GetKey(InputType.Jump))
		{
			selectHeld = true;
		}
		if (selectHeld && !selectButtonDown)
		{
			selectButtonDown = true;
			// Likewise, a select press with nothing selected only restores a selection. Otherwise
			// the element is activated with input locked.
			if (!GetCurrentSelected())
			{
				currentlySelectedButton.OnMouseOverEnd(clicked: true);
				SoundConfig.play(audioSources.GetIdle(), localSoundConfig.clicked, SoundPriority.Menu);
				allInputLocked = true;
				currentlySelectedButton.Function();
			}
		}
		if (selectButtonDown && !selectHeld)
		{
			selectButtonDown = false;
		}
	}

	/// <summary>
	/// Runs while a selection box is open. Escape or a click outside closes the box. Left and
	/// right, from the keys or the on-screen arrows, step the value the box controls, and select
	/// confirms and closes the box.
	/// </summary>
	public void CheckKeyboardSelectionBox()
	{
		bool clickedOutside = CheckMouse();
		if (Input.GetKeyDown(KeyCode.Escape) || clickedOutside)
		{
			if (clickedOutside)
			{
				activeSelectionBox.noMouseOver = false;
				activeSelectionBox.OnMouseOverEnd(clicked: false);
			}
			EndSelectionMode();
		}
		bool leftPress = false;
		bool rightPress = false;
		bool leftHeld = false;
		if (Input.GetKeyDown(KeyCode.LeftArrow) || TeslagradInput.GetKey(InputType.MoveLeft))
		{
			leftHeld = true;
		}
		if (leftHeld && !leftSelectionBoxButtonDown)
		{
			leftSelectionBoxButtonDown = true;
			leftPress = true;
			activeSelectionBox.leftButton.OnChange();
		}
		else if (leftSelectionBoxButtonDown && !leftHeld)
		{
			leftSelectionBoxButtonDown = false;
		}
		bool rightHeld = false;
		if (Input.GetKeyDown(KeyCode.RightArrow) || TeslagradInput.GetKey(InputType.MoveRight))
		{
			rightHeld = true;
		}
		if (rightHeld && !rightSelectionBoxButtonDown)
		{
			rightSelectionBoxButtonDown = true;
			rightPress = true;
			activeSelectionBox.rightButton.OnChange();
		}
		else if (rightSelectionBoxButtonDown && !rightHeld)
		{
			rightSelectionBoxButtonDown = false;
		}
		// Only one on-screen arrow is consumed per call, and right is checked first.
		if (arrowButtonRightPressed)
		{
			arrowButtonRightPressed = false;
			rightPress = true;
		}
		else if (arrowButtonLeftPressed)
		{
			arrowButtonLeftPressed = false;
			leftPress = true;
		}
		// Clamps v to 0 to 100, saves it through apply, re-applies settings and relabels the audio
		// buttons. For example, 100 + 5 becomes 105, which is saved as 100.
		Action<int, Action<int>> Change = delegate(int v, Action<int> apply)
		{
			v = v <= 100 ? ((v >= 0) ? v : 0) : 100;
			apply(v);
			SettingsConfig.ApplyOtherSettings();
			PopulateAudioButtons();
		};
		if (activeSelectionBox.function == ButtonFunction.TotalVolume || activeSelectionBox.function == ButtonFunction.FxVolume || activeSelectionBox.function == ButtonFunction.AmbienceVolume || activeSelectionBox.function == ButtonFunction.MusicVolume)
		{
			// The step starts from the stored value, not the label. If left and right both
			// register on the same frame, both use the same loaded value: from 50, 55 is saved and
			// then 45, which stays.
			SettingsConfig.Load(delegate(SettingsConfigState s)
			{
				Action<int> action = null;
				int volume = 0;
				if (activeSelectionBox.function == ButtonFunction.TotalVolume)
				{
					action = SettingsConfig.SaveVolume;
					volume = s.volume;
				}
				else if (activeSelectionBox.function == ButtonFunction.FxVolume)
				{
					action = SettingsConfig.SaveFxVolume;
					volume = s.fxVolume;
				}
				else if (activeSelectionBox.function == ButtonFunction.AmbienceVolume)
				{
					action = SettingsConfig.SaveAmbienceVolume;
					volume = s.ambienceVolume;
				}
				else if (activeSelectionBox.function == ButtonFunction.MusicVolume)
				{
					action = SettingsConfig.SaveMusicVolume;
					volume = s.musicVolume;
				}
				if (action != null)
				{
					if (rightPress)
					{
						Change(checked(volume + 5), action);
					}
					if (leftPress)
					{
						Change(checked(volume - 5), action);
					}
				}
			});
		}
		if (activeSelectionBox.function == ButtonFunction.ChangeResolution)
		{
			// In normal builds the index wraps at both ends of Screen.resolutions. For example,
			// stepping left from 0 with 5 resolutions gives 4. In the editor and the other
			// hardware mode the counter is unbounded and shown as a bare number.
			bool resolutionChanged = false;
			if (leftPress)
			{
				resolutionChanged = true;
				currentResolution = checked(currentResolution - 1);
				if (!Application.isEditor && BuildConfig.hardwareMode != HardwareMode.WiiU)
				{
					Resolution[] resolutions = Screen.resolutions;
					if (currentResolution <= -1)
					{
						currentResolution = checked(resolutions.Length - 1);
					}
				}
			}
			else if (rightPress)
			{
				resolutionChanged = true;
				currentResolution = checked(currentResolution + 1);
				if (!Application.isEditor && BuildConfig.hardwareMode != HardwareMode.WiiU)
				{
					if (currentResolution >= Screen.resolutions.Length)
					{
						currentResolution = 0;
					}
				}
			}
			if (resolutionChanged)
			{
				if (Application.isEditor || BuildConfig.hardwareMode == HardwareMode.WiiU)
				{
					activeSelectionBox.textContainer.text = string.Empty + currentResolution;
				}
				else
				{
					int width = Screen.resolutions[currentResolution].width;
					int height = Screen.resolutions[currentResolution].height;
					activeSelectionBox.textContainer.text = string.Empty + width + " x " + height;
				}
			}
		}
		if (activeSelectionBox.function == ButtonFunction.CustomLanguage)
		{
			// When T.UseNext or T.UsePrevious returns true, T.customLanguage is saved and every
			// label is redone.
			SettingsConfig.Load(delegate
			{
				if (rightPress)
				{
					if (T.UseNext())
					{
						SettingsConfig.SaveCustomLanguage(T.customLanguage);
						RedoLanguage();
					}
				}
				else if (leftPress && T.UsePrevious())
				{
					SettingsConfig.SaveCustomLanguage(T.customLanguage);
					RedoLanguage();
				}
			});
		}
		bool selectHeld = false;
		if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter) || TeslagradInput.GetKey(InputType.Jump))
		{
			selectHeld = true;
		}
		// Confirming applies the box's OnChange, selects the box and closes it. selectButtonDown
		// keeps the same press from activating anything else.
		if (selectHeld && !selectButtonDown)
		{
			activeSelectionBox.OnChange();
			selectButtonDown = true;
			currentlySelectedButton = activeSelectionBox;
			EndSelectionMode();
		}
		if (selectButtonDown && !selectHeld)
		{
			selectButtonDown = false;
		}
	}

	/// <summary>
	/// Clearing inSelectionBox at once stops Update from routing to the box, but input stays locked
	/// until the selectors have animated out. Then the edge flags are reset, selectButtonDown is
	/// set so the confirming press is ignored, and mouseOldPos is refreshed so MouseDelta does not
	/// see the pointer as having moved.
	/// </summary>
	public void EndSelectionMode()
	{
		inSelectionBox = false;
		float time = activeSelectionBox.SelectorsOut();
		TimeDelayFramework.AddWithId(time, timeDelayIdentifier, new CallableAction(delegate
		{
			rightSelectionBoxButtonDown = false;
			leftSelectionBoxButtonDown = false;
			selectButtonDown = true;
			allInputLocked = false;
			mouseOldPos = Input.mousePosition;
			activeSelectionBox.noMouseOver = false;
			activeSelectionElements = oldSelectionBoxTempElements;
		}));
	}

	/// <summary>
	/// When nextButton has noMouseOver set, nothing happens, not even the hover end on oldButton.
	/// Otherwise the old element loses hover with its sound, and the new one gains it with its own.
	/// </summary>
	public void MouseOver(TeslaGUIElement nextButton, TeslaGUIElement oldButton)
	{
		if (!nextButton.noMouseOver)
		{
			if ((bool)oldButton)
			{
				oldButton.OnMouseOverEnd(clicked: false);
				SoundConfig.play(audioSources.GetIdle(), localSoundConfig.hoverOff, SoundPriority.Menu);
			}
			if (!nextButton.noMouseOver)
			{
				SoundConfig.play(audioSources.GetIdle(), localSoundConfig.hoverOn, SoundPriority.Menu);
			}
			nextButton.OnMouseOver();
		}
	}

	/// <summary>
	/// Casts the mouse ray onto the plane z = depthAnchorObject.z. For example, origin z -10,
	/// anchor z 0 and direction z 0.5 give a distance of 20 and a point on that plane. This works
	/// only for rays heading toward +z.
	/// </summary>
	public void UpdateMousePos()
	{
		Camera camera = menuCamera;
		if ((bool)camera && activeSelectionElements.Count > 0)
		{
			Ray ray = camera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
			if (!(ray.direction.z <= 0f))
			{
				float distance = (0f - (ray.origin.z - depthAnchorObject.position.z)) / ray.direction.z;
				mouseWorldPos = ray.origin + distance * ray.direction;
			}
		}
	}

	/// <summary>
	/// Null and blocked elements are skipped. The loop does not stop at the first hit.
	/// </summary>
	public bool MouseOverAnyButton()
	{
		bool result = false;
		using IEnumerator<TeslaGUIElement> enumerator = activeSelectionElements.GetEnumerator();
		while (enumerator.MoveNext())
		{
			TeslaGUIElement current = enumerator.Current;
			if ((bool)current && !current.isBlocked && PointOnButton(mouseWorldPos, current.objectWithMainMesh))
			{
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// The pixel distance moved since the last call, scaled per 1000 pixels of screen width. For
	/// example, 3 px on a 1920-wide screen gives 1.5625. Each call also resets mouseOldPos.
	/// </summary>
	public float MouseDelta()
	{
		float distance = Vector3.Distance(Input.mousePosition, mouseOldPos);
		mouseOldPos = Input.mousePosition;
		distance = distance / Screen.width * 1000f;
		return distance;
	}

	/// <summary>
	/// Returns true when it had to pick a selection, so the caller skips its move or activation for
	/// that press. It tries (0,0), then down from (0,0), then right from (0,0). It returns true
	/// even when all three fail.
	/// </summary>
	public bool GetCurrentSelected()
	{
		bool result = false;
		if (!currentlySelectedButton)
		{
			currentlySelectedButton = GetElementWithIndex(0, 0);
			if (!currentlySelectedButton)
			{
				currentlySelectedButton = GetNextElementInDirection(SelectDirection.Down, null);
			}
			if (!currentlySelectedButton)
			{
				currentlySelectedButton = GetNextElementInDirection(SelectDirection.Right, null);
			}
			if ((bool)currentlySelectedButton)
			{
				currentlySelectedButton.OnMouseOver();
			}
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Uses the currently loaded save. A checkpoint index at or beyond the array length falls back
	/// to checkpoint 0. With a box collider, the player is dropped so its box rests on the
	/// checkpoint box's bottom: checkpoint y 10, box y 2 at scale 1 and player box y 1.5 give 10 -
	/// 1 + 0.75 = 9.75. The ability flags are then copied from the save.
	/// </summary>
	public void JumpIntoGameMode(Scene scene)
	{
		SavedGame.Load(delegate(SavedGameState s)
		{
			Checkpoint checkpoint = scene.checkpoints[s.checkpointIndex < scene.checkpoints.Length ? s.checkpointIndex : 0];
			BoxCollider checkpointBox = checkpoint.GetComponent<BoxCollider>();
			Player player;
			if (checkpointBox)
			{
				BoxCollider playerBox = checkpoint.target.GetComponent<BoxCollider>();
				Vector3 position = checkpoint.transform.position - Vector3.Scale(checkpoint.transform.lossyScale, new Vector3(0f, checkpointBox.size.y * 0.5f, 0f)) + new Vector3(0f, playerBox.size.y * 0.5f, 0f);
				player = UnityEngine.Object.Instantiate(checkpoint.target, position, Quaternion.identity) as Player;
			}
			else
			{
				player = UnityEngine.Object.Instantiate(checkpoint.target, checkpoint.transform.position, Quaternion.identity) as Player;
			}
			Player spawnedPlayer = player.GetComponent<Player>();
			spawnedPlayer.haveGlove = s.glove;
			spawnedPlayer.haveBlink = s.blink;
			spawnedPlayer.haveSuit = s.suit;
			spawnedPlayer.haveStaff = s.staff;
			spawnedPlayer.RestartIdleAnimation();
			willDestroySelf = true;
		});
	}

	/// <summary>
	/// Resolves the slot's scene name and removes the intro scene and the object named
	/// "110Background". Demo builds also cancel the speedrun counter. The additive load it starts
	/// is what Update polls.
	/// </summary>
	public void LoadLevel(int saveSlot)
	{
		SavedGame.Load(saveSlot, delegate(SavedGameState s)
		{
			sceneToLoad = SceneIndexRegister.GetInternalName(s.sceneIndex);
			if ((bool)IntroMenuTrigger.trigger)
			{
				UnityEngine.Object.Destroy(IntroMenuTrigger.scene);
			}
			GameObject background = GameObject.Find("110Background");
			UnityEngine.Object.Destroy(background);
			if (BuildConfig.demo)
			{
				SpeedrunCounter.CancelSpeedrun();
			}
			loadingOp = Application.LoadLevelAdditiveAsync(SceneIndexRegister.GetInternalName(s.sceneIndex));
		});
	}

	/// <summary>
	/// Empty slots are labelled T.Empty. Occupied ones get the scene name, plus one icon per item
	/// the save shows as owned, under the child anchor with the matching name; when several
	/// children share a name, the last wins. Icons are put on layer 14 with their renderer turned
	/// off.
	/// </summary>
	public void PopulateSlotButtons()
	{
		using IEnumerator<TeslaGUIElement> enumerator = slotElements.GetEnumerator();
		while (enumerator.MoveNext())
		{
			TeslaGUIElement current = enumerator.Current;
			TeslaGUIButton button = current.GetComponent<TeslaGUIButton>();
			if ((bool)button && button.function == ButtonFunction.SlotButton)
			{
				if (SavedGame.IsEmptySavedGame(button.slotNumber))
				{
					button.textContainer.text = T.Empty;
					continue;
				}
				SavedGame.LoadPassively(button.slotNumber, delegate(SavedGameState saveState)
				{
					Transform[] componentsInChildren = button.GetComponentsInChildren<Transform>();
					Transform gloveAnchor = null;
					Transform blinkAnchor = null;
					Transform suitAnchor = null;
					Transform staffAnchor = null;
					Transform crownAnchor = null;
					for (int i = 0; i < componentsInChildren.Length; i++)
					{
						if (componentsInChildren[i].gameObject.name == "GloveIconAnchor")
						{
							gloveAnchor = componentsInChildren[i];
						}
						if (componentsInChildren[i].gameObject.name == "BlinkIconAnchor")
						{
							blinkAnchor = componentsInChildren[i];
						}
						if (componentsInChildren[i].gameObject.name == "SuitIconAnchor")
						{
							suitAnchor = componentsInChildren[i];
						}
						if (componentsInChildren[i].gameObject.name == "StaffIconAnchor")
						{
							staffAnchor = componentsInChildren[i];
						}
						if (componentsInChildren[i].gameObject.name == "CrownIconAnchor")
						{
							crownAnchor = componentsInChildren[i];
						}
					}
					button.textContainer.text = T.get_SceneName(saveState.sceneIndex);
					if (gloveAnchor && gloveIconPrefab && saveState.glove)
					{
						GameObject icon = UnityEngine.Object.Instantiate(gloveIconPrefab, gloveAnchor.position, gloveAnchor.rotation) as GameObject;
						icon.layer = 14;
						icon.transform.parent = gloveAnchor;
						MeshRenderer iconRenderer = icon.GetComponent<MeshRenderer>();
						iconRenderer.enabled = false;
					}
					if (blinkAnchor && blinkIconPrefab && saveState.blink)
					{
						GameObject icon = UnityEngine.Object.Instantiate(blinkIconPrefab, blinkAnchor.position, blinkAnchor.rotation) as GameObject;
						icon.layer = 14;
						icon.transform.parent = blinkAnchor;
						MeshRenderer iconRenderer = icon.GetComponent<MeshRenderer>();
						iconRenderer.enabled = false;
					}
					if (suitAnchor && suitIconPrefab && saveState.suit)
					{
						GameObject icon = UnityEngine.Object.Instantiate(suitIconPrefab, suitAnchor.position, suitAnchor.rotation) as GameObject;
						icon.layer = 14;
						icon.transform.parent = suitAnchor;
						MeshRenderer iconRenderer = icon.GetComponent<MeshRenderer>();
						iconRenderer.enabled = false;
					}
					if (staffAnchor && staffIconPrefab && saveState.staff)
					{
						GameObject icon = UnityEngine.Object.Instantiate(staffIconPrefab, staffAnchor.position, staffAnchor.rotation) as GameObject;
						icon.layer = 14;
						icon.transform.parent = staffAnchor;
						MeshRenderer iconRenderer = icon.GetComponent<MeshRenderer>();
						iconRenderer.enabled = false;
					}
					if (crownAnchor && crownIconPrefab && saveState.gameComplete)
					{
						GameObject icon = UnityEngine.Object.Instantiate(crownIconPrefab, crownAnchor.position, crownAnchor.rotation) as GameObject;
						icon.layer = 14;
						icon.transform.parent = crownAnchor;
						MeshRenderer iconRenderer = icon.GetComponent<MeshRenderer>();
						iconRenderer.enabled = false;
					}
				});
			}
		}
	}

	/// <summary>
	/// Binding values from 7000 to 7049 are decoded as the axis codes built in ChangeKeyBinding,
	/// where an even value means the positive direction. For example, 7007 is odd and shows a "-".
	/// Every other value is shown as a KeyCode name.
	/// </summary>
	public void PopulateBindButtons()
	{
		TeslaGUIElement[] array = allMenuElements;
		foreach (TeslaGUIElement teslaGUIElement in array)
		{
			TeslaGUIButton current = teslaGUIElement.GetComponent<TeslaGUIButton>();
			if (!(bool)current || current.function != ButtonFunction.ChangeKeyBinding)
			{
				continue;
			}
			int binding = TeslagradInput.activeKeyBindings[(int)current.inputFunc];
			if (binding >= 7000 && binding < 7050)
			{
				current.textContainer.text = AxisName(TeslagradInput.GetAxisName(binding), binding % 2 == 0);
			}
			else
			{
				current.textContainer.text = KeyCodeName((KeyCode)binding);
			}
		}
		using (IEnumerator<TeslaGUIElement> enumerator = controlElements.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				TeslaGUIElement element = enumerator.Current;
				if (!(element is TeslaGUIButton))
				{
					continue;
				}
				TeslaGUIButton teslaGUIButton = element as TeslaGUIButton;
				if (teslaGUIButton.function == ButtonFunction.ChangeToggleCloakMode)
				{
					bool suitToggling = TeslagradInput.IsUsingSuitToggle();
					teslaGUIButton.textContainer.text = ((!suitToggling) ? T.Yes : T.No);
				}
			}
		}
	}

	/// <summary>
	/// The labels come from this menu's fields, not from the loaded state. Every GraphicSet element
	/// must be a TeslaGUIButton, because the cast throws otherwise.
	/// </summary>
	public void PopulateGraphicsButtons()
	{
		SettingsConfig.Load(delegate(SettingsConfigState s)
		{
			using (IEnumerator<TeslaGUIElement> enumerator = graphicsElements.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					TeslaGUIButton teslaGUIButton = (TeslaGUIButton)enumerator.Current;
					if (teslaGUIButton.function == ButtonFunction.ChangeResolution)
					{
						if (Application.isEditor || BuildConfig.hardwareMode == HardwareMode.WiiU)
						{
							teslaGUIButton.textContainer.text = "No Res In Editor";
							continue;
						}
						int width = Screen.resolutions[currentResolution].width;
						int height = Screen.resolutions[currentResolution].height;
						teslaGUIButton.textContainer.text = string.Empty + width + " x " + height;
						continue;
					}
					if (teslaGUIButton.function == ButtonFunction.ToggleFullScreen)
					{
						if (isFullScreen)
						{
							teslaGUIButton.textContainer.text = T.Fullscreen;
						}
						else
						{
							teslaGUIButton.textContainer.text = T.Windowed;
						}
					}
					else if (teslaGUIButton.function == ButtonFunction.ChangeLightQuality)
					{
						teslaGUIButton.textContainer.text = this[currentLightLevel];
					}
					else if (teslaGUIButton.function == ButtonFunction.ToggleVSync)
					{
						if (vSync)
						{
							teslaGUIButton.textContainer.text = T.VSyncOn;
						}
						else
						{
							teslaGUIButton.textContainer.text = T.VSyncOff;
						}
					}
				}
			}
		});
	}

	/// <summary>
	/// Each volume label is its name, a colon, and the stored 0 to 100 value, for example
	/// "Music:75" if T.Music reads Music.
	/// </summary>
	public void PopulateAudioButtons()
	{
		SettingsConfig.Load(delegate(SettingsConfigState s)
		{
			TeslaGUIElement[] array = allMenuElements;
			foreach (TeslaGUIElement teslaGUIElement in array)
			{
				TeslaGUIButton current = teslaGUIElement.GetComponent<TeslaGUIButton>();
				if (!(bool)current)
				{
					continue;
				}
				if (current.function == ButtonFunction.TotalVolume)
				{
					current.textContainer.text = T.Master + ":" + s.volume;
				}
				else if (current.function == ButtonFunction.FxVolume)
				{
					current.textContainer.text = T.Effects + ":" + s.fxVolume;
				}
				else if (current.function == ButtonFunction.AmbienceVolume)
				{
					current.textContainer.text = T.Ambience + ":" + s.ambienceVolume;
				}
				else if (current.function == ButtonFunction.MusicVolume)
				{
					current.textContainer.text = T.Music + ":" + s.musicVolume;
				}
			}
		});
	}

	/// <summary>
	/// A linear scan of the current selection list. It returns null when no element sits at the
	/// cell.
	/// </summary>
	public TeslaGUIElement GetElementWithIndex(int xIndex, int yIndex)
	{
		List<TeslaGUIElement> matches = new List<TeslaGUIElement>();
		TeslaGUIElement[] array = activeSelectionElements.ToArray();
		foreach (TeslaGUIElement teslaGUIElement in array)
		{
			if (teslaGUIElement.xIndex == xIndex && teslaGUIElement.yIndex == yIndex)
			{
				matches.Add(teslaGUIElement);
			}
		}
		TeslaGUIElement[] array2 = matches.ToArray();
		// Only the shown page's selectable elements are searched. Duplicates there log errors and
		// return the first match.
		if (array2.Length < 1)
		{
			return null;
		}
		if (array2.Length == 1)
		{
			return array2[0];
		}
		Debug.LogError("Duplicate button indexes found, returning first hit with index " + array2[0].xIndex + ", " + array2[0].yIndex, array2[0]);
		Debug.LogError("Match 2", array2[1]);
		Debug.LogError("next has index " + array2[1].xIndex + ", " + array2[1].yIndex);
		return array2[0];
	}

	/// <summary>
	/// Starting from oldButton, or from (0,0) if it is null, it checks 1 to 15 cells along the
	/// direction. Missing and blocked cells are skipped, so gaps of up to 14 cells can be jumped;
	/// there is no wrap-around. For example, Up from (0,2) checks (0,1), (0,0), (0,-1) and so on.
	/// </summary>
	public TeslaGUIElement GetNextElementInDirection(SelectDirection dir, TeslaGUIElement oldButton)
	{
		int x;
		int y;
		if ((bool)oldButton)
		{
			x = oldButton.xIndex;
			y = oldButton.yIndex;
		}
		else
		{
			x = 0;
			y = 0;
		}
		for (int i = 1; i < 16; i++)
		{
			TeslaGUIElement teslaGUIElement = null;
			if (dir == SelectDirection.Up)
			{
				teslaGUIElement = GetElementWithIndex(x, checked(y - i));
			}
			else if (dir == SelectDirection.Down)
			{
				teslaGUIElement = GetElementWithIndex(x, checked(y + i));
			}
			else if (dir == SelectDirection.Left)
			{
				teslaGUIElement = GetElementWithIndex(checked(x - i), y);
			}
			else if (dir == SelectDirection.Right)
			{
				teslaGUIElement = GetElementWithIndex(checked(x + i), y);
			}
			if ((bool)teslaGUIElement && !teslaGUIElement.isBlocked)
			{
				return teslaGUIElement;
			}
		}
		return null;
	}

	public void LockInput()
	{
		allInputLocked = true;
	}

	/// <summary>
	/// The unlock is delayed 0.2 s and tagged with timeDelayIdentifier like the other delayed
	/// calls.
	/// </summary>
	public void UnlockInput()
	{
		TimeDelayFramework.AddWithId(0.2f, timeDelayIdentifier, new CallableAction(delegate
		{
			allInputLocked = false;
		}));
	}

	/// <summary>
	/// Wraps an Action as a Boo ICallable so it can be queued on TimeDelayFramework. Arguments are
	/// ignored and null is returned.
	/// </summary>
	private sealed class CallableAction : Boo.Lang.ICallable
	{
		private readonly Action action;

		public CallableAction(Action action)
		{
			this.action = action;
		}

		public object Call(object[] args)
		{
			action();
			return null;
		}
	}

	[Serializable]
	public enum SelectDirection
	{
		Up,
		Down,
		Left,
		Right
	}
}
