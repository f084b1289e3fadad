using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The player's progress: one file per save slot, save&lt;slot&gt;.yaml in BuildConfig.savePath, as
/// "key: value" lines (flags by name, lists comma separated, the found orbs as BoolArray's text).
/// A slot without a file is empty and reads as a fresh game. The game in play is the current slot:
/// Load with a slot and NewGame make it current. Loads read the file and call back at once, before
/// they return; the saves change the current slot's state and write it.
/// </summary>
public static class SavedGame
{
	/// <summary>
	/// Slots are numbered from 1, like the menu's slot buttons.
	/// </summary>
	[NonSerialized]
	static int currentSlot = 1;

	/// <summary>
	/// The time multiplier last chosen for a new game; NewGame without one starts with it.
	/// </summary>
	[NonSerialized]
	static int chosenTimeMultiplier = 1;

	public static void Load(Action<SavedGameState> callback) {
		callback(Read(currentSlot));
	}

	/// <summary>
	/// Makes the slot the one in play.
	/// </summary>
	public static void Load(int slot, Action<SavedGameState> callback) {
		currentSlot = slot;
		callback(Read(slot));
	}

	/// <summary>
	/// Reads a saved slot without making it the one in play, as the slot page does; an empty slot
	/// has nothing to read and calls nobody back.
	/// </summary>
	public static void LoadPassively(int slot, Action<SavedGameState> callback) {
		if (!IsEmptySavedGame(slot))
			callback(Read(slot));
	}

	public static bool IsEmptySavedGame(int slot) {
		return !File.Exists(PathOf(slot));
	}

	/// <summary>
	/// Starts a fresh game in the slot, at the time multiplier last chosen (1 if none was), and
	/// makes it the one in play.
	/// </summary>
	public static void NewGame(int slot) {
		currentSlot = slot;
		SavedGameState s = new SavedGameState();
		s.timeMultiplier = chosenTimeMultiplier;
		Write(slot, s);
	}

	public static void NewGame(int slot, int timeMultiplier) {
		chosenTimeMultiplier = timeMultiplier;
		NewGame(slot);
	}

	/// <summary>
	/// Where a death or a loaded game puts the player back.
	/// </summary>
	public static void SaveCheckpoint(int sceneIndex, int checkpointIndex) {
		Change((s) => {
			s.sceneIndex = sceneIndex;
			s.checkpointIndex = checkpointIndex;
		});
	}

	public static void SaveBarrierOpen(Barrier barrier) {
		Change((s) => s.openBarriers |= barrier);
	}

	public static void SaveBossDefeat(Boss boss) {
		Change((s) => s.defeatedBosses |= boss);
	}

	public static void SaveOrbFound(Orb orb) {
		Change((s) => s.orbsFound[(int)orb] = true);
	}

	/// <summary>
	/// Records the upgrades the player has.
	/// </summary>
	public static void SaveGear(Player player) {
		Change((s) => {
			s.glove = player.haveGlove;
			s.blink = player.haveBlink;
			s.suit = player.haveSuit;
			s.staff = player.haveStaff;
		});
	}

	public static void SetAmbienceBlocked(string ambience, bool blocked) {
		Change((s) => SetMember(s.blockedAmbiences, ambience, blocked));
	}

	public static void SetSceneExtensionDetected(string scene, bool detected) {
		Change((s) => SetMember(s.detectedSceneExtensions, scene, detected));
	}

	/// <summary>
	/// The current slot's file as it stands, or a fresh game's text for an empty slot.
	/// </summary>
	public static string ReadYaml() {
		string path = PathOf(currentSlot);
		return File.Exists(path) ? File.ReadAllText(path) : ToYaml(new SavedGameState());
	}

	static string PathOf(int slot) {
		return Path.Combine(BuildConfig.savePath, "save" + slot + ".yaml");
	}

	static void Change(Action<SavedGameState> change) {
		SavedGameState s = Read(currentSlot);
		change(s);
		Write(currentSlot, s);
	}

	static void SetMember(List<string> list, string name, bool member) {
		if (member && !list.Contains(name)) list.Add(name);
		else if (!member) list.Remove(name);
	}

	static SavedGameState Read(int slot) {
		SavedGameState s = new SavedGameState();
		string path = PathOf(slot);
		if (!File.Exists(path)) return s;
		foreach (KeyValuePair<string, string> field in Fields(File.ReadAllText(path))) {
			string v = field.Value;
			switch (field.Key) {
			case "sceneIndex": s.sceneIndex = int.Parse(v, CultureInfo.InvariantCulture); break;
			case "checkpointIndex": s.checkpointIndex = int.Parse(v, CultureInfo.InvariantCulture); break;
			case "glove": s.glove = bool.Parse(v); break;
			case "blink": s.blink = bool.Parse(v); break;
			case "suit": s.suit = bool.Parse(v); break;
			case "staff": s.staff = bool.Parse(v); break;
			case "gameComplete": s.gameComplete = bool.Parse(v); break;
			case "timeMultiplier": s.timeMultiplier = int.Parse(v, CultureInfo.InvariantCulture); break;
			case "openBarriers": s.openBarriers = (Barrier)ParseFlags(typeof(Barrier), v); break;
			case "defeatedBosses": s.defeatedBosses = (Boss)ParseFlags(typeof(Boss), v); break;
			case "orbsFound": s.orbsFound.AssignByString(v); break;
			case "blockedAmbiences": s.blockedAmbiences = Items(v); break;
			case "detectedSceneExtensions": s.detectedSceneExtensions = Items(v); break;
			}
		}
		return s;
	}

	static void Write(int slot, SavedGameState s) {
		File.WriteAllText(PathOf(slot), ToYaml(s));
	}

	static string ToYaml(SavedGameState s) {
		StringBuilder text = new StringBuilder();
		text.Append("sceneIndex: ").Append(s.sceneIndex).Append('\n');
		text.Append("checkpointIndex: ").Append(s.checkpointIndex).Append('\n');
		text.Append("glove: ").Append(s.glove ? "true" : "false").Append('\n');
		text.Append("blink: ").Append(s.blink ? "true" : "false").Append('\n');
		text.Append("suit: ").Append(s.suit ? "true" : "false").Append('\n');
		text.Append("staff: ").Append(s.staff ? "true" : "false").Append('\n');
		text.Append("gameComplete: ").Append(s.gameComplete ? "true" : "false").Append('\n');
		text.Append("timeMultiplier: ").Append(s.timeMultiplier).Append('\n');
		text.Append("openBarriers: ").Append(FlagNames(typeof(Barrier), (int)s.openBarriers)).Append('\n');
		text.Append("defeatedBosses: ").Append(FlagNames(typeof(Boss), (int)s.defeatedBosses)).Append('\n');
		text.Append("orbsFound: ").Append(s.orbsFound.ToString()).Append('\n');
		text.Append("blockedAmbiences: ").Append(string.Join(", ", s.blockedAmbiences.ToArray())).Append('\n');
		text.Append("detectedSceneExtensions: ").Append(string.Join(", ", s.detectedSceneExtensions.ToArray())).Append('\n');
		return text.ToString();
	}

	/// <summary>
	/// The "key: value" lines of a file (a save or the settings); lines starting with # are comments.
	/// </summary>
	internal static Dictionary<string, string> Fields(string text) {
		Dictionary<string, string> fields = new Dictionary<string, string>();
		foreach (string line in text.Split('\n')) {
			int colon = line.IndexOf(':');
			if (colon < 0 || line.TrimStart().StartsWith("#")) continue;
			fields[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
		}
		return fields;
	}

	static List<string> Items(string text) {
		List<string> items = new List<string>();
		foreach (string item in text.Split(','))
			if (item.Trim().Length > 0) items.Add(item.Trim());
		return items;
	}

	/// <summary>
	/// The names of the set flags, e.g. "Tower1, Orb"; empty when none is set.
	/// </summary>
	static string FlagNames(Type type, int value) {
		List<string> names = new List<string>();
		foreach (object flag in Enum.GetValues(type))
			if ((value & Convert.ToInt32(flag)) != 0) names.Add(flag.ToString());
		return string.Join(", ", names.ToArray());
	}

	/// <summary>
	/// Reads names as FlagNames writes them, or a plain number.
	/// </summary>
	static int ParseFlags(Type type, string text) {
		return text.Length == 0 ? 0 : Convert.ToInt32(Enum.Parse(type, text));
	}
}
