using UnityEngine;

/// <summary>
/// The menu the game's menu asset would hold, built in code: the prefab Intro instantiates and the
/// pause menu MenuPrefabLoader opens (one prefab; TeslaGUIManager shows the InGameSet page instead
/// of the MainSet page when pausedGame), the MenuPrefabLoader prefab the menu makes when none
/// exists, and the map the loader opens. Shared by the example and the tests.
/// </summary>
public static class MenuBuilder
{
	/// <summary>
	/// The clips GUIAnimate plays (TeslaGUIElement's default names) and their lengths.
	/// </summary>
	public const string FlipIn = "button_pop_in", FlipOut = "button_pop_out", Change = "button_change", MouseOver = "button_over";
	public const float FlipInLength = 0.5f, FlipOutLength = 0.5f, ChangeLength = 0.25f, MouseOverLength = 0.25f;

	/// <summary>
	/// The pages lie on a plane this far in front of the menu camera; the elements of a page are
	/// placed by grid index, ColumnWidth apart across and RowHeight apart down.
	/// </summary>
	public const float PageDepth = 20f, ColumnWidth = 7f, RowHeight = 1.5f, TopRow = 9f;

	const int GuiLayer = 14;

	/// <summary>
	/// The menu "Menu": its root is the manager's menuSceneParent (DestroyMenu removes all of it) and
	/// the parent Resume destroys; children: the menu camera (GUI layer only, drawn over the game)
	/// with the cover the manager fades over the screen, the selector light, the depth anchor the
	/// mouse ray is cut with, the manager, and one object per page holding its elements. Registers
	/// "Menu", "MenuPrefabLoader" and "Map".
	/// </summary>
	public static GameObject BuildMenuPrefab()
	{
		GameObject map = BuildMapPrefab();
		TeslaGUIManager manager = null;
		GameObject menu = Host.BuildPrefab("Menu", go => {
			go.layer = GuiLayer;
			var cameraObject = Child(go, "MenuCamera", Vector3.zero);
			var camera = cameraObject.AddComponent<Camera>();
			camera.cullingMask = TeslaGUIManager.GUIMASK;
			camera.depth = 10f;
			var cover = Child(cameraObject, "Cover", new Vector3(0f, 0f, 1f));
			cover.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse")) { color = Color.black };
			var fade = cover.AddComponent<Fade>();
			fade.startAsZeroAlpha = true;
			var light = Child(go, "SelectorLight", new Vector3(0f, 0f, PageDepth - 4f));
			light.AddComponent<Light>().cullingMask = TeslaGUIManager.GUIMASK;
			var anchor = Child(go, "DepthAnchor", new Vector3(0f, 0f, PageDepth));

			var managerObject = Child(go, "TeslaGUIManager", Vector3.zero);
			managerObject.AddComponent<AudioSourcePool>();
			manager = managerObject.AddComponent<TeslaGUIManager>();
			manager.menuSceneParent = go;
			manager.menuCamera = camera;
			manager.selectorLight = light.transform;
			manager.depthAnchorObject = anchor.transform;
			manager.cover = fade;

			var main = Page(go, MenuSet.MainSet);
			Button(main, "NewGame", MenuSet.MainSet, 0, 0, ButtonFunction.NewGame, T.TRef.NewGame);
			Button(main, "LoadGame", MenuSet.MainSet, 0, 1, ButtonFunction.LoadGame, T.TRef.Load);
			Button(main, "Options", MenuSet.MainSet, 0, 2, ButtonFunction.Options, T.TRef.Options);
			Button(main, "Exit", MenuSet.MainSet, 0, 3, ButtonFunction.Exit, T.TRef.Exit);

			var inGame = Page(go, MenuSet.InGameSet);
			Button(inGame, "Resume", MenuSet.InGameSet, 0, 0, ButtonFunction.Resume, T.TRef.Resume);
			Button(inGame, "Options", MenuSet.InGameSet, 0, 1, ButtonFunction.Options, T.TRef.Options);
			Button(inGame, "MainMenu", MenuSet.InGameSet, 0, 2, ButtonFunction.GoToMainMenu, T.TRef.MainMenu);
			Button(inGame, "Exit", MenuSet.InGameSet, 0, 3, ButtonFunction.Exit, T.TRef.Exit);

			var slots = Page(go, MenuSet.SlotSet);
			for (int i = 0; i < 3; i++)
			{
				var slot = Button(slots, "Slot" + (i + 1), MenuSet.SlotSet, 0, i, ButtonFunction.SlotButton, T.TRef.Empty);
				slot.slotNumber = i + 1;
				slot.doNotTranslate = true;
			}
			Button(slots, "Back", MenuSet.SlotSet, 0, 3, ButtonFunction.Back, T.TRef.Back);

			var overWrite = Page(go, MenuSet.OverWrite);
			var yes = Button(overWrite, "Yes", MenuSet.OverWrite, 0, 0, ButtonFunction.OverWrite, T.TRef.Yes);
			Label(yes.gameObject, "OverwritePart1", new Vector3(0f, 2f * RowHeight, 0f), T.TRef.OverwritePart1);
			Label(yes.gameObject, "OverwritePart2", new Vector3(0f, RowHeight, 0f), T.TRef.OverwritePart2);
			Button(overWrite, "No", MenuSet.OverWrite, 0, 1, ButtonFunction.Back, T.TRef.No);

			var timeChoose = Page(go, MenuSet.TimeChooseSet);
			for (int i = 0; i < 3; i++)
			{
				var time = Button(timeChoose, "Time" + (i + 1), MenuSet.TimeChooseSet, 0, i, ButtonFunction.NewGameWithTimeMultiplier, T.TRef.Empty);
				time.timeMultiplier = i + 1;
				time.doNotTranslate = true;
				time.textContainer.text = (i + 1) + "x";
			}

			var options = Page(go, MenuSet.OptionSet);
			Button(options, "Controls", MenuSet.OptionSet, 0, 0, ButtonFunction.ControlsMenu, T.TRef.Controls);
			Button(options, "Audio", MenuSet.OptionSet, 0, 1, ButtonFunction.AudioMenu, T.TRef.Audio);
			Button(options, "Graphics", MenuSet.OptionSet, 0, 2, ButtonFunction.GraphicsMenu, T.TRef.Graphics_);
			SelectionBox(options, "Language", MenuSet.OptionSet, 0, 3, ButtonFunction.CustomLanguage, T.TRef.MetaCurrentLanguage);
			Button(options, "Back", MenuSet.OptionSet, 0, 4, ButtonFunction.Back, T.TRef.Back);

			var audio = Page(go, MenuSet.AudioSet);
			SelectionBox(audio, "Master", MenuSet.AudioSet, 0, 0, ButtonFunction.TotalVolume, T.TRef.Master).doNotTranslate = true;
			SelectionBox(audio, "Effects", MenuSet.AudioSet, 0, 1, ButtonFunction.FxVolume, T.TRef.Effects).doNotTranslate = true;
			SelectionBox(audio, "Ambience", MenuSet.AudioSet, 0, 2, ButtonFunction.AmbienceVolume, T.TRef.Ambience).doNotTranslate = true;
			SelectionBox(audio, "Music", MenuSet.AudioSet, 0, 3, ButtonFunction.MusicVolume, T.TRef.Music).doNotTranslate = true;
			Button(audio, "Back", MenuSet.AudioSet, 0, 4, ButtonFunction.Back, T.TRef.Back);

			// Every element of the graphics page must be a TeslaGUIButton (PopulateGraphicsButtons
			// casts them); the captions are Translators.
			var graphics = Page(go, MenuSet.GraphicSet);
			var resolution = SelectionBox(graphics, "Resolution", MenuSet.GraphicSet, 0, 0, ButtonFunction.ChangeResolution, T.TRef.Resolution_);
			resolution.doNotTranslate = true;
			Label(resolution.gameObject, "Caption", new Vector3(-ColumnWidth, 0f, 0f), T.TRef.Resolution_);
			Button(graphics, "FullScreen", MenuSet.GraphicSet, 0, 1, ButtonFunction.ToggleFullScreen, T.TRef.Fullscreen).doNotTranslate = true;
			var lights = Button(graphics, "Lights", MenuSet.GraphicSet, 0, 2, ButtonFunction.ChangeLightQuality, T.TRef.LightsBest);
			lights.doNotTranslate = true;
			Label(lights.gameObject, "Caption", new Vector3(-ColumnWidth, 0f, 0f), T.TRef.Lights);
			Button(graphics, "VSync", MenuSet.GraphicSet, 0, 3, ButtonFunction.ToggleVSync, T.TRef.VSyncOff).doNotTranslate = true;
			Button(graphics, "Apply", MenuSet.GraphicSet, 0, 4, ButtonFunction.ApplyGraphicsSettings, T.TRef.Apply);
			Button(graphics, "Back", MenuSet.GraphicSet, 0, 5, ButtonFunction.Back, T.TRef.Back);

			// The controller sets across the top, a key button per action below in two columns (its
			// caption a Translator, its text the key), the cloak choice, Back; the two plates behind
			// the keys (the manager flips in only the custom one).
			var controls = Page(go, MenuSet.ControlSet);
			Button(controls, "Standard", MenuSet.ControlSet, 0, 0, ButtonFunction.ChangeControllerSet, T.TRef.Standard).controllerSet = ControllerSet.Standard;
			Button(controls, "StandardAlt", MenuSet.ControlSet, 1, 0, ButtonFunction.ChangeControllerSet, T.TRef.StandardAlt).controllerSet = ControllerSet.StandardAlt;
			Button(controls, "Custom", MenuSet.ControlSet, 2, 0, ButtonFunction.ChangeControllerSet, T.TRef.Custom).controllerSet = ControllerSet.Custom;
			KeyButton(controls, 0, 1, InputType.MoveLeft, T.TRef.Left, TeslaGUIElement.SuitToggleMode.Default);
			KeyButton(controls, 0, 2, InputType.MoveRight, T.TRef.Right, TeslaGUIElement.SuitToggleMode.Default);
			KeyButton(controls, 0, 3, InputType.MoveUp, T.TRef.Up, TeslaGUIElement.SuitToggleMode.Default);
			KeyButton(controls, 0, 4, InputType.MoveDown, T.TRef.Down, TeslaGUIElement.SuitToggleMode.Default);
			KeyButton(controls, 0, 5, InputType.Jump, T.TRef.Jump, TeslaGUIElement.SuitToggleMode.Default);
			KeyButton(controls, 0, 6, InputType.Menu, T.TRef.Menu, TeslaGUIElement.SuitToggleMode.Default);
			KeyButton(controls, 0, 7, InputType.Map, T.TRef.Map, TeslaGUIElement.SuitToggleMode.Default);
			KeyButton(controls, 1, 1, InputType.Blink, T.TRef.Blink_, TeslaGUIElement.SuitToggleMode.Default);
			KeyButton(controls, 1, 2, InputType.Positive, T.TRef.Red, TeslaGUIElement.SuitToggleMode.Default);
			KeyButton(controls, 1, 3, InputType.Negative, T.TRef.Blue, TeslaGUIElement.SuitToggleMode.Default);
			KeyButton(controls, 1, 4, InputType.Suit, T.TRef.ToggleCloak, TeslaGUIElement.SuitToggleMode.OnlyWhenSuitToggling);
			KeyButton(controls, 1, 5, InputType.SuitPositive, T.TRef.CloakRed, TeslaGUIElement.SuitToggleMode.OnlyWhenNotSuitToggling);
			KeyButton(controls, 1, 6, InputType.SuitNegative, T.TRef.CloakBlue, TeslaGUIElement.SuitToggleMode.OnlyWhenNotSuitToggling);
			var cloak = Button(controls, "CloakButtons", MenuSet.ControlSet, 0, 8, ButtonFunction.ChangeToggleCloakMode, T.TRef.Yes);
			cloak.doNotTranslate = true;
			Label(cloak.gameObject, "Caption", new Vector3(-ColumnWidth, 0f, 0f), T.TRef.CloakButtons);
			Shade(cloak);
			Label(cloak.gameObject, "CloakButtonRecommended", new Vector3(0f, -2f * RowHeight, 0f), T.TRef.CloakButtonRecommended);
			Button(controls, "Back", MenuSet.ControlSet, 0, 9, ButtonFunction.Back, T.TRef.Back);
			Plate(controls, "KeyBindContainer", SpecialElement.KeyBindContainer);
			Plate(controls, "StandardContainer", SpecialElement.StandardContainer);
		});
		manager.menuPrefabLoaderPrefab = BuildMenuPrefabLoaderPrefab(menu, map);
		return menu;
	}

	/// <summary>
	/// "MenuPrefabLoader": the loader the first menu makes, which opens the same menu as the pause
	/// menu and the map over the game. No overview scenes: every scene's map is dynamic.
	/// </summary>
	public static MenuPrefabLoader BuildMenuPrefabLoaderPrefab(GameObject menu, GameObject map)
	{
		MenuPrefabLoader loader = null;
		Host.BuildPrefab("MenuPrefabLoader", go => {
			loader = go.AddComponent<MenuPrefabLoader>();
			loader.menuPrefab = menu;
			loader.mapPrefab = map;
			loader.overviewScenes = new int[0];
		});
		return loader;
	}

	/// <summary>
	/// "Map": the TeslaTowerMap with its camera (GUI layer, over the game), one MapElement per scene
	/// in SceneIndexRegister (dim, bright, pulsing curves on one container) and the player's marker.
	/// </summary>
	public static GameObject BuildMapPrefab()
	{
		var register = (SceneIndexRegister)Resources.Load("Standard/SceneIndexRegister", typeof(SceneIndexRegister));
		int scenes = register ? register.scenes.Length : 1;
		return Host.BuildPrefab("Map", go => {
			go.layer = GuiLayer;
			var camera = Child(go, "MapCamera", Vector3.zero).AddComponent<Camera>();
			camera.cullingMask = TeslaGUIManager.GUIMASK;
			camera.depth = 10f;
			var center = Child(go, "CenterOfMap", new Vector3(0f, 0f, PageDepth));
			var curves = Child(go, "AnimationContainer", Vector3.zero).AddComponent<MapElementAnimationContainer>();
			curves.lowAnimation = new AnimationCurve(new Keyframe(0f, 0.3f), new Keyframe(1f, 0.3f));
			curves.highAnimation = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
			curves.pulseAnimation = new AnimationCurve(new Keyframe(0f, 0.3f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0.3f));
			var map = go.AddComponent<TeslaTowerMap>();
			map.sceneElements = new MapElement[scenes];
			for (int i = 0; i < scenes; i++)
			{
				var piece = Child(center, "Scene" + i, new Vector3(2f * i - (scenes - 1), 0f, 0f));
				piece.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse"));
				var element = piece.AddComponent<MapElement>();
				element.animationContainer = curves;
				element.mapCamera = camera;
				element.centerOfMap = center.transform;
				map.sceneElements[i] = element;
			}
			var marker = Child(center, "PlayerMarker", new Vector3(0f, 0f, -0.1f));
			marker.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
			map.playerMarker = marker.transform;
		});
	}

	/// <summary>
	/// "OrbPopup" (GameConfig's orbPopup): the OrbPopup with its PopupElement in the top right corner.
	/// </summary>
	public static GameObject BuildOrbPopupPrefab()
	{
		return Host.BuildPrefab("OrbPopup", go => {
			var picture = Child(go, "OrbPicture", Vector3.zero);
			picture.layer = 0;
			picture.AddComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
			var element = picture.AddComponent<PopupElement>();
			element.rightMargin = 0.02f;
			element.topMargin = 0.02f;
			go.AddComponent<OrbPopup>().element = element;
		});
	}

	/// <summary>
	/// Where an element with that grid index stands on its page.
	/// </summary>
	public static Vector3 GridPosition(int xIndex, int yIndex)
	{
		return new Vector3(ColumnWidth * xIndex, TopRow - RowHeight * yIndex, 0f);
	}

	static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		var child = new GameObject(name);
		child.layer = GuiLayer;
		child.transform.parent = parent.transform;
		child.transform.localPosition = localPosition;
		return child;
	}

	static GameObject Page(GameObject menu, MenuSet set)
	{
		return Child(menu, set.ToString(), new Vector3(0f, 0f, PageDepth));
	}

	/// <summary>
	/// An element as TeslaGUIElement.Awake looks for it: its AudioSourcePool; the child
	/// "AnimationContainer" with the Animation and GUIAnimate for flip in, flip out and change, and
	/// below it "SelectionAnimationContainer" with those for the mouse-over (unless noMouseOver);
	/// the main mesh (objectWithMainMesh, the mouse's target) and the label's TextMesh under the
	/// container, so the manager's SetMeshTo shows and hides them with the element.
	/// </summary>
	static E Element<E>(GameObject page, string name, MenuSet set, int xIndex, int yIndex, Vector3 localPosition, bool noMouseOver) where E : TeslaGUIElement
	{
		var go = Child(page, name, localPosition);
		go.AddComponent<AudioSourcePool>();
		var element = go.AddComponent<E>();
		element.belongsToSet = set;
		element.xIndex = xIndex;
		element.yIndex = yIndex;
		element.noMouseOver = noMouseOver;
		element.isSelectable = !noMouseOver;

		var container = Child(go, "AnimationContainer", Vector3.zero);
		container.AddComponent<GUIAnimate>();
		var animation = container.GetComponent<Animation>();
		animation.playAutomatically = false;
		animation.AddClip(new AnimationClip(FlipIn, FlipInLength), FlipIn);
		animation.AddClip(new AnimationClip(FlipOut, FlipOutLength), FlipOut);
		animation.AddClip(new AnimationClip(Change, ChangeLength), Change);
		if (!noMouseOver)
		{
			var selection = Child(container, "SelectionAnimationContainer", Vector3.zero);
			selection.AddComponent<GUIAnimate>();
			var selectionAnimation = selection.GetComponent<Animation>();
			selectionAnimation.playAutomatically = false;
			selectionAnimation.AddClip(new AnimationClip(MouseOver, MouseOverLength), MouseOver);
		}
		var mesh = Child(container, "Mesh", Vector3.zero);
		mesh.AddComponent<MeshFilter>();
		mesh.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse"));
		element.objectWithMainMesh = mesh;
		return element;
	}

	static TextMesh Text(GameObject parent, string name, Vector3 localPosition)
	{
		var label = Child(parent, name, localPosition);
		label.AddComponent<MeshRenderer>().enabled = false;
		return label.AddComponent<TextMesh>();
	}

	static B Button<B>(GameObject page, string name, MenuSet set, int xIndex, int yIndex, ButtonFunction function, T.TRef text, Vector3 localPosition) where B : TeslaGUIButton
	{
		var button = Element<B>(page, name, set, xIndex, yIndex, localPosition, false);
		button.function = function;
		button.defaultText = text;
		button.textContainer = Text(button.transform.Find("AnimationContainer").gameObject, "Text", new Vector3(0f, 0f, -0.1f));
		return button;
	}

	static TeslaGUIButton Button(GameObject page, string name, MenuSet set, int xIndex, int yIndex, ButtonFunction function, T.TRef text)
	{
		return Button<TeslaGUIButton>(page, name, set, xIndex, yIndex, function, text, GridPosition(xIndex, yIndex));
	}

	/// <summary>
	/// A selection box and its two arrows (SelectionArrow buttons, xIndex 20 left and 21 right, on
	/// no page: the box flips them in and out while it is in use).
	/// </summary>
	static TeslaGUISelectionBox SelectionBox(GameObject page, string name, MenuSet set, int xIndex, int yIndex, ButtonFunction function, T.TRef text)
	{
		var box = Button<TeslaGUISelectionBox>(page, name, set, xIndex, yIndex, function, text, GridPosition(xIndex, yIndex));
		box.leftButton = Arrow(box, "LeftArrow", 20, yIndex, -ColumnWidth / 2f, "<");
		box.rightButton = Arrow(box, "RightArrow", 21, yIndex, ColumnWidth / 2f, ">");
		return box;
	}

	static TeslaGUIButton Arrow(TeslaGUISelectionBox box, string name, int xIndex, int yIndex, float x, string text)
	{
		var arrow = Button<TeslaGUIButton>(box.gameObject, name, MenuSet.NoSet, xIndex, yIndex, ButtonFunction.SelectionArrow, T.TRef.Empty, new Vector3(x, 0f, 0f));
		arrow.doNotTranslate = true;
		arrow.textContainer.text = text;
		return arrow;
	}

	/// <summary>
	/// A key binding button: its text is the key (the manager writes it), its caption a Translator;
	/// a shade greys it out while it is blocked.
	/// </summary>
	static void KeyButton(GameObject page, int xIndex, int yIndex, InputType input, T.TRef caption, TeslaGUIElement.SuitToggleMode mode)
	{
		var button = Button(page, input.ToString(), MenuSet.ControlSet, xIndex, yIndex, ButtonFunction.ChangeKeyBinding, T.TRef.Empty);
		button.doNotTranslate = true;
		button.inputFunc = input;
		button.suitToggleMode = mode;
		Label(button.gameObject, "Caption", new Vector3(-ColumnWidth / 2f, 0f, 0f), caption);
		Shade(button);
	}

	static void Shade(TeslaGUIElement element)
	{
		var shade = Child(element.gameObject, "BlockShade", new Vector3(0f, 0f, -0.2f));
		shade.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse")) { color = new Color(0f, 0f, 0f, 0.5f) };
		element.listeners = new TeslaGUIElementListener[] { shade.AddComponent<TeslaGUIBlockShade>() };
		shade.SetActive(false);
	}

	/// <summary>
	/// A plate of the controls page: not selectable, no mouse-over, off the grid.
	/// </summary>
	static void Plate(GameObject page, string name, SpecialElement type)
	{
		var plate = Element<TeslaGUIOther>(page, name, MenuSet.ControlSet, -1, -1, new Vector3(ColumnWidth / 2f, TopRow - 4f * RowHeight, 0.5f), true);
		plate.specialType = type;
	}

	/// <summary>
	/// A caption that is not an element: a TextMesh filled by its Translator, under the element it
	/// belongs to so that it shows and hides with it.
	/// </summary>
	static void Label(GameObject parent, string name, Vector3 localPosition, T.TRef text)
	{
		var label = Text(parent, name, localPosition);
		label.gameObject.AddComponent<Translator>().text = text;
	}
}
