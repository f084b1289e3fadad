using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The progress of one save slot as SavedGame reads and writes it. A fresh state is an empty game
/// at the first scene's first checkpoint, at normal speed.
/// </summary>
[Serializable]
public class SavedGameState
{
	/// <summary>
	/// The scene of the last checkpoint, by its index in SceneIndexRegister.
	/// </summary>
	public int sceneIndex;
	/// <summary>
	/// The checkpoint's index in that scene's list.
	/// </summary>
	public int checkpointIndex;

	public bool glove;
	public bool blink;
	public bool suit;
	public bool staff;
	public bool gameComplete;

	/// <summary>
	/// The time scale the game is played at.
	/// </summary>
	public int timeMultiplier;

	public Barrier openBarriers;
	public Boss defeatedBosses;
	/// <summary>
	/// Indexed by the Orb value.
	/// </summary>
	public BoolArray orbsFound;
	/// <summary>
	/// Ambiences that played once and may not play again.
	/// </summary>
	public List<string> blockedAmbiences;
	/// <summary>
	/// Scenes whose extension the player has found.
	/// </summary>
	public List<string> detectedSceneExtensions;

	public SavedGameState() {
		timeMultiplier = 1;
		orbsFound = new BoolArray();
		blockedAmbiences = new List<string>();
		detectedSceneExtensions = new List<string>();
	}
}
