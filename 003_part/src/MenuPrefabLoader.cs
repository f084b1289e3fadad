/*
 * Opens and closes the pause menu, the map and a bug report window in response to input edges
 * polled each frame, pausing by setting Time.timeScale to zero and resuming with the stored
 * timeSetting. The flags menuActive, mapActive, bugReportIsActive, inGame and menuBlocked are
 * shared by every entry point and decide which toggles are allowed, so nothing opens before
 * InGameActive sets inGame. The menu and map prefabs are instantiated at the main camera and
 * parented to it, and the menu is handed a reference back to this loader. On WiiU a touch overlay
 * is created and a coroutine keeps refreshing the open map from the saved game. Testing builds
 * also draw a version, frame rate and controller diagnostics overlay.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using System.IO;
using System;
using Boo.Lang;
[Serializable]
public class MenuPrefabLoader : MonoBehaviour {

	#region Static Variables
	[NonSerialized]
	public static MenuPrefabLoader loader;
	[NonSerialized]
	public static float timeSetting = 1f;
	#endregion
	
	#region Serialized Variables
	public GameObject menuPrefab;
	public GameObject mapPrefab;
	public GameObject mapOverviewPrefab;
	public GameObject wiiuTouchOverlayPrefab;
	/// <summary>
	/// Scene indices treated as overview scenes; the map is marked dynamic only when the saved
	/// scene index is not among them.
	/// </summary>
	public int[] overviewScenes;
	#endregion
	
	#region Public Variables
	
	[NonSerialized]
	public TeslaGUIManager activeMenu;
	[NonSerialized]
	public GameObject activeMapObject;
	[NonSerialized]
	public TeslaTowerMap activeMap;
	
	[HideInInspector]
	public bool menuActive = false;
	[HideInInspector]
	public bool menuBlocked = false;
	
	[HideInInspector]
	public bool inGame = false;
	
	[HideInInspector]
	public bool onGamePad = false;
	
	#endregion
	
	#region Private Variables
	
	private bool bugReportIsActive = false;
	
	private bool mapActive = false;
	
	private int oldMask;
	
	private BlurEffect blur;
	private bool oldShowMouseSetting;
	
	/// <summary>
	/// Previous-frame key states, kept so each toggle fires once per press rather than every frame
	/// the key is held.
	/// </summary>
	private bool menuKeyWasDown;
	private bool mapKeyWasDown;
	
	private Camera menuCamera;
	private Camera mapCamera;

	private bool screenKeyDown = false;
	private bool screenKeyWasDown = false;
	
	#endregion
	
	#region Monobehavior Functions

	public void Awake() {
		loader = this;
	}

	public void Start () {
		if (BuildConfig.hardwareMode == HardwareMode.WiiU) {
			
			Instantiate(wiiuTouchOverlayPrefab);
			
			StartCoroutine(CheckMapLoop());
		}
	}
	
	public void Update () {
		// Either the mapped menu input or Escape opens the menu; while the menu is already open
		// the press is forwarded to it instead.
		var menuKeyIsDown = TeslagradInput.GetKey(InputType.Menu) || Input.GetKeyDown(KeyCode.Escape);
		if (menuKeyIsDown && !menuKeyWasDown && !bugReportIsActive && inGame) {
			if(menuActive) {
				activeMenu.EscapePushedInGame();
			} else if(!menuBlocked){
				
					Screen.showCursor = true;
				
				PauseGame();
				ShowMenu();
			}
		}
		menuKeyWasDown = menuKeyIsDown;
		
		var mapKeyIsDown = TeslagradInput.GetKey(InputType.Map);
		if (mapKeyIsDown && !mapKeyWasDown && CanToggleMap()) {
			ToggleMap();
		}
		mapKeyWasDown = mapKeyIsDown;
		
		if (Input.GetKeyDown(KeyCode.F7) && BuildConfig.testing) {
			ShowBugReportGUI();
		}
		
		// Escape also closes the bug report window; this runs after the menu check, which is
		// skipped while a report is active, so one press does not do both.
		if (Input.GetKeyDown(KeyCode.Escape) && bugReportIsActive) {
			Screen.showCursor = oldShowMouseSetting;
			bugReportIsActive = false;
			BugReporter.instance.StopShowingBugBox(false);
		}
		
		screenKeyDown = TeslagradInput.GetKey(InputType.SwitchScreens);
		if (screenKeyDown && !screenKeyWasDown) {
			SwitchScreens();
		}
		screenKeyWasDown = screenKeyDown;
	}
	
	public bool CanToggleMap() {
		// The map cannot be toggled during a bug report or while the menu is open.
		return !bugReportIsActive && !menuActive && inGame;
	}

	public void ShowBugReportGUI ()
	{
		// Guards against opening a second report while one is in progress; the cursor setting
		// saved here is restored when Escape closes it.
		if (!bugReportIsActive) {
			oldShowMouseSetting = Screen.showCursor;
			Screen.showCursor = true;
			bugReportIsActive = true;
			
			if (TeslaGUIManager.manager) TeslaGUIManager.manager.LockInput();
			System.Action<bool> onReportDone = (bool success) => {
				if (TeslaGUIManager.manager) TeslaGUIManager.manager.UnlockInput();
				// Restores the stored time scale when the report finishes, whether or not it
				// succeeded, unless the menu or the map holds the game paused.
				if (!menuActive && !mapActive) Time.timeScale = timeSetting;
				bugReportIsActive = false;
			};
			
			// When a log file exists its text is read asynchronously and sent as a third
			// attachment after the saved game and settings YAML; otherwise only those two are
			// sent, right away.
			if (LogReader.CanFindLogFile())
				StartCoroutine(
					LogReader.LogAsString(
						(string s) => {
							BugReporter.instance.ScreenShotAndSend(ReadSceneName(), onReportDone ,
								new string[] { SavedGame.ReadYaml(), SettingsConfig.ReadYaml(), s }
							);
						}
					)
				);
			else 	BugReporter.instance.ScreenShotAndSend(ReadSceneName(), onReportDone , new string[] { SavedGame.ReadYaml(), SettingsConfig.ReadYaml() });
		}
	}
	
	public string ReadSceneName() {
		var p = Player.player;
		// Walks from the player's checkpoint up to its root object and reports that root's name if
		// it carries a Scene component; a root without one yields "Unknown".
		if (p && p.checkpoint) {

			var tr = p.checkpoint.transform;
			while(tr.parent) tr = tr.parent;
			
			var scene = tr.GetComponent("Scene");
			if (scene) {
				return scene.gameObject.name;
			}
		} else {
			// Without a player or checkpoint, all Scene objects are listed, for example "Warning!
			// No checkpoint: found scenes A, B".
			var scenes = (Scene[])FindObjectsOfType(typeof(Scene));
			if (scenes.Length != 0) {
				return new System.Text.StringBuilder("Warning! No checkpoint: found scenes ").Append(Builtins.join(scenes, ", ")).ToString();
			}
		}
		return "Unknown";
	}
	
	public void PauseGame ()
	{
		Time.timeScale = 0.000000f;
			if (Player.player) PlayerInputController.controller.BlockNone();	
			if (Player.player) Player.player.PauseLoopingSounds();
			// The blur component is cached so Unpause can disable the same one later.
			blur = Camera.main.GetComponent<BlurEffect>();
			blur.enabled = true;
			MicController.mic.ReverbAll();
	}
	
	public void ShowMenu ()
	{

			// The menu is spawned at the camera's pose and parented to it so it follows the
			// camera.
			var menu = Instantiate(menuPrefab, Camera.main.gameObject.transform.position, Camera.main.gameObject.transform.rotation) as GameObject;

			
			menu.transform.parent = Camera.main.gameObject.transform;
			
			menuCamera = menu.GetComponentInChildren<Camera>();
			

			activeMenu = menu.transform.GetComponentInChildren<TeslaGUIManager>();
			activeMenu.pausedGame = true;
			activeMenu.activeMenuLoader = this;
			menuActive = true;
	
	}
	
	public void ShowMap()
	{
		// The map is built inside the load callback, so mapActive becomes true only once the saved
		// game has loaded.
		SavedGame.Load((SavedGameState s) => {
			activeMapObject = Instantiate(mapPrefab, Camera.main.gameObject.transform.position, Camera.main.gameObject.transform.rotation) as GameObject;
			activeMap = activeMapObject.GetComponentInChildren<TeslaTowerMap>();
			// With overviewScenes {3, 5}, a saved sceneIndex of 4 makes the map dynamic and 3
			// makes it static.
			activeMap.@dynamic = RuntimeServices.op_NotMember(s.sceneIndex, overviewScenes);
			SetMapClearFlags();
			
			activeMapObject.transform.parent = Camera.main.gameObject.transform;
			
			mapActive = true;
		});
	}
	
	public IEnumerator CheckMapLoop() {
		while(true) {
			if (activeMap) {
				SavedGame.Load((SavedGameState s) => {
					activeMap.@dynamic = RuntimeServices.op_NotMember(s.sceneIndex, overviewScenes);
					activeMap.Reload();
				});
			}
			// WaitForSeconds counts scaled time, so while timeScale is zero the loop pauses until
			// time resumes.
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	public void DeactivateMenu() {

			menuActive = false;
			TimeDelayFramework.StopAllWithIdent(TeslaGUIManager.timeDelayIdentifier);
			// Because && binds tighter than ||, this unpauses when no map is open, or on WiiU
			// whenever play is on the TV even with the map open.
			if (!mapActive || BuildConfig.hardwareMode == HardwareMode.WiiU && !onGamePad) Unpause();
	
	}
	
	public void DeactivateMap() {
		mapActive = false;
		if (activeMapObject) Destroy(activeMapObject);
	}
	
	public void Unpause() {
		if (Player.player) PlayerInputController.controller.Unblock();
		if (Player.player) Player.player.UnPauseLoopingSounds();
		// The WiiU map opens at the start of the game without PauseGame, so blur may be unset.
		if (blur) blur.enabled = false;
		Screen.showCursor = false;
		MicController.mic.StopAllReverb();
		Time.timeScale = timeSetting;
	}

	public void CheckIfFolderExists(string path)
	{
			if(!Directory.Exists(path)){
				Directory.CreateDirectory(path);
			}
	}
	
	public void PlayFailSound()
	{
		// Reuses an existing AudioSource on this object or adds one, then plays it.
		var ao = gameObject.GetComponent<AudioSource>();
		if(!ao) ao = gameObject.AddComponent<AudioSource>();
		ao.Play();
	}
	#endregion
	
	#region Callbacks
	public void OnApplicationFocus(bool focus) {
		// Losing focus or being paused by the system opens the menu, except in the editor, when
		// the menu is blocked or already open.
		if(!focus && CanFallbackToMenu() && !menuActive) {
			
				Screen.showCursor = true;
			
			PauseGame();
			ShowMenu();
		}
	}
	
	public void OnApplicationPause(bool pause) {
		if(pause && CanFallbackToMenu() && !menuActive) {
			
				Screen.showCursor = true;
			
			PauseGame();
			ShowMenu();
		}
	}
	
	public bool CanFallbackToMenu() {
		return inGame && !menuBlocked && !Application.isEditor;
	}
	#endregion
	
	#region GUI
	
	public void OnGUI() {
		if (BuildConfig.testing) {
			GUILayout.Label(new System.Text.StringBuilder("Version: ").Append(VersionConfig.config.publicVersion).Append(" (").Append(BuildConfig.contentMode).Append(")").ToString());
			GUILayout.Label(new System.Text.StringBuilder("Fps (render): ").Append(Fps.update_fps).ToString());
			GUILayout.Label(new System.Text.StringBuilder("Fps (physics): ").Append(Fps.fixed_update_fps).ToString());
			GUILayout.Label("F7 to report bug");
			if (TeslaGUIManager.manager && TeslaGUIManager.manager.inControlsMenu) {
				var buttons = new List();
				// Adds i to the first button's KeyCode, covering buttons 0 to 19 on each of four
				// joysticks.
				for (byte i = 0 ; i < 20; ++i) if (Input.GetKey((KeyCode.Joystick1Button0 + i))) buttons.Add(new System.Text.StringBuilder().Append("Joystick1Button").Append(i).ToString());
				for (byte i = 0 ; i < 20; ++i) if (Input.GetKey((KeyCode.Joystick2Button0 + i))) buttons.Add(new System.Text.StringBuilder().Append("Joystick2Button").Append(i).ToString());
				for (byte i = 0 ; i < 20; ++i) if (Input.GetKey((KeyCode.Joystick3Button0 + i))) buttons.Add(new System.Text.StringBuilder().Append("Joystick3Button").Append(i).ToString());
				for (byte i = 0 ; i < 20; ++i) if (Input.GetKey((KeyCode.Joystick4Button0 + i))) buttons.Add(new System.Text.StringBuilder().Append("Joystick4Button").Append(i).ToString());				
				
				GUILayout.Label(new System.Text.StringBuilder("Joystick Buttons Pressed: ").Append(Builtins.join(buttons, "   ")).ToString());
				
				for (int i = 0 ; i < 10; ++i) {
					// Reads axes "Joy0" to "Joy9", which must be defined in the input settings for
					// GetAxisRaw to accept them.
					var axisName = new System.Text.StringBuilder("Joy").Append(i).ToString();
					GUILayout.Label(new System.Text.StringBuilder().Append(axisName).Append(": ").Append(Input.GetAxisRaw(axisName)).ToString());
				}
			}
		
		}
	}
	#endregion
	
	public void InGameActive() {
		// Only the first call after inGame is false does anything; on WiiU it opens the map when
		// play is on the TV.
		if(!inGame) {
			inGame = true;
			if (BuildConfig.hardwareMode == HardwareMode.WiiU) {
				if(!onGamePad) ShowMap();
				UpdateTouchButtons();
				WiiUMainMenuLogo.Hide();
			}
		}
	}
	
	public void SetMapClearFlags()
	{

	}
	
	public void UpdateTouchButtons()
	{
		if(WiiUOffscreenButton.button) WiiUOffscreenButton.button.AdjustIcon();
		if(WiiUMapButton.button) WiiUMapButton.button.AdjustIcon();
		// The else belongs to the inner if: outside the game the logo is hidden when on the
		// GamePad and shown otherwise.
		if (!inGame) if(onGamePad) WiiUMainMenuLogo.Hide(); else WiiUMainMenuLogo.Show () ;
	}
	
	public void ToggleMap() {
		// Closing the map also unpauses; opening it pauses first, then the map appears once the
		// save loads.
		if(mapActive) {
			DeactivateMap();
			Unpause();
		} else if(!menuBlocked) {
			PauseGame();
			ShowMap();
		}
	}
	
	#region WIIU
	
	public void SwitchScreens() {
		

	}
	
	public void ChangeScreenToGamePad()
	{

	}
	
	public void ChangeScreenToTV()
	{

	}

	#endregion
}
