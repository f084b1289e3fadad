using System;
using UnityEngine;

/// <summary>
/// The map the map key opens over the paused game (MenuPrefabLoader's mapPrefab): one MapElement
/// per scene, by scene index. The saved scene, where the player is, pulses. A dynamic map (any
/// scene but the overview scenes) also shows the player's marker on that scene.
/// </summary>
[Serializable]
public class TeslaTowerMap : MonoBehaviour
{
	/// <summary>
	/// Set once a map has been shown in this run; until then finding an orb flashes the map hint.
	/// </summary>
	[NonSerialized]
	public static bool everShown;

	[NonSerialized]
	public bool dynamic;

	public MapElement[] sceneElements;

	public Transform playerMarker;

	public void Start()
	{
		everShown = true;
		Reload();
	}

	/// <summary>
	/// Reads the save again and shows the player's scene on the map.
	/// </summary>
	public void Reload()
	{
		SavedGame.Load((SavedGameState s) => {
			MapElement current = (s.sceneIndex >= 0 && s.sceneIndex < sceneElements.Length) ? sceneElements[s.sceneIndex] : null;
			if (current)
			{
				current.state = MapElementState.Pulse;
			}
			if (playerMarker)
			{
				playerMarker.gameObject.SetActive(dynamic && current);
				if (dynamic && current)
				{
					playerMarker.position = current.transform.position;
				}
			}
		});
	}
}
