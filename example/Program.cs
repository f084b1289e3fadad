using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The engine's part of starting the game: registers the prefabs and levels, loads the first
/// level, then runs frames for the commands typed on standard input and prints what happened.
/// Commands: "KeyName [frames]" holds the key for that many frames (default 1) and lets go; an
/// empty line runs one frame; "run N" runs N frames; "click Label" clicks the menu button or the
/// GUI button of that name or text; "quit" ends, as does the end of the input. An optional argument
/// is the folder of the saves and settings.
/// </summary>
public static class Program
{
	static int printedLog;
	static string lastScreen;

	public static void Main(string[] args)
	{
		if (args.Length > 0) Host.persistentDataPath = args[0];
		Start();
		Print();
		string line;
		while ((line = Console.ReadLine()) != null && !Host.quitRequested)
		{
			line = line.Trim();
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			if (line == "quit") break;
			try { Command(line); }
			catch (ArgumentException e) { Console.WriteLine("? " + e.Message); continue; }
			Print();
		}
	}

	/// <summary>
	/// What the engine does at start: the prefabs the game's configs and scenes name, the levels in
	/// their build order, and the first level loaded.
	/// </summary>
	public static void Start()
	{
		GameObject player = GameBuilders.BuildPlayerPrefab();
		GameBuilders.BuildPopupPrefab();
		GameBuilders.BuildDeathScreenPrefab();
		GameBuilders.BuildFadeScreenPrefab();
		GameBuilders.BuildChargeImpactPrefab();
		GameBuilders.BuildRadioWavePrefab(Charge.Positive);
		GameBuilders.BuildRadioWavePrefab(Charge.Negative);
		GameBuilders.BuildSoldierParticlesPrefab();
		MenuBuilder.BuildOrbPopupPrefab();
		GameObject menu = MenuBuilder.BuildMenuPrefab();
		LevelBuilders.RegisterLevels(menu, player);
		Host.LoadLevel(LevelBuilders.Intro);
	}

	/// <summary>
	/// Runs one typed command.
	/// </summary>
	public static void Command(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) { Host.Step(); return; }
		if (words[0] == "click")
		{
			if (words.Length < 2) throw new ArgumentException("click what?");
			Click(words[1]);
			return;
		}
		int frames = 1;
		if (words.Length > 1 && !int.TryParse(words[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out frames))
			throw new ArgumentException("not a frame count: " + words[1]);
		if (words[0] == "run") { Host.Run(frames); return; }
		KeyCode key;
		if (!Enum.TryParse(words[0], true, out key)) throw new ArgumentException("no key or command " + words[0]);
		Host.Press(key);
		Host.Run(System.Math.Max(1, frames));
		Host.Release(key);
	}

	/// <summary>
	/// Clicks with the mouse the shown menu button of that name or text, else queues a click on
	/// the GUI button of that label; then runs the frames of the click.
	/// </summary>
	static void Click(string label)
	{
		foreach (TeslaGUIButton b in UnityEngine.Object.FindObjectsOfType(typeof(TeslaGUIButton)))
		{
			if (b.name != label && !(b.textContainer && b.textContainer.text == label)) continue;
			if (!b.objectWithMainMesh || !b.objectWithMainMesh.renderer.enabled) continue;
			Vector3 at = TeslaGUIManager.manager.menuCamera.WorldToScreenPoint(b.objectWithMainMesh.transform.position);
			Host.SetMouse(at);
			Host.Step();
			Host.SetMouse(at, true);
			Host.Step();
			Host.SetMouse(at, false);
			Host.Step();
			return;
		}
		Host.ClickGUI(label);
		Host.Step();
	}

	/// <summary>
	/// The new log lines, the menu's texts when they changed, and the state of the player and of
	/// the charged things.
	/// </summary>
	static void Print()
	{
		for (; printedLog < Host.log.Count; printedLog++) Console.WriteLine("  " + Host.log[printedLog]);

		string screen = Screen();
		if (screen != lastScreen) Console.WriteLine("  screen: " + (screen.Length > 0 ? screen : "no menu"));
		lastScreen = screen;

		var scenes = new List<string>();
		foreach (Scene s in Scene.allScenes) if (s) scenes.Add(s.name);
		string state = string.Format(CultureInfo.InvariantCulture, "[{0:F2}s] level {1}; scenes [{2}]", Time.time, Application.loadedLevelName, string.Join(", ", scenes));
		if (UnityEngine.Object.FindObjectOfType(typeof(Intro))) state += "; intro film";
		Console.WriteLine(state);

		Player p = Player.player;
		if (!p) Console.WriteLine("  no player");
		else
		{
			Vector3 at = p.transform.position;
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
				"  player ({0:F2}, {1:F2}) {2}, charge {3}, glove {4}, blink {5}, suit {6}, staff {7}, checkpoint {8}",
				at.x, at.y, p.Grounded() ? "grounded" : "in the air", p.GetComponent<Attractor>().charge,
				p.haveGlove, p.haveBlink, p.haveSuit, p.haveStaff, p.checkpoint ? p.checkpoint.name : "none"));
		}
		foreach (BasicAttractor b in UnityEngine.Object.FindObjectsOfType(typeof(BasicAttractor)))
			Console.WriteLine("  " + b.name + " charge " + b.GetComponent<Attractor>().charge);
	}

	/// <summary>
	/// The texts of the menu shown: the text meshes whose renderers are on.
	/// </summary>
	public static string Screen()
	{
		var texts = new List<string>();
		foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
		{
			Renderer r = t.GetComponent<Renderer>();
			if (r && r.enabled && !string.IsNullOrEmpty(t.text)) texts.Add(t.text);
		}
		return string.Join(" | ", texts);
	}
}
