using System;
using UnityEngine;

/// <summary>
/// The WiiU touch button that opens the map. While the game is on the TV the map stays on the
/// GamePad, so the button is only shown when the game is played on the GamePad.
/// </summary>
[Serializable]
public class WiiUMapButton : MonoBehaviour
{
	[NonSerialized]
	public static WiiUMapButton button;

	public void Awake()
	{
		button = this;
	}

	public void AdjustIcon()
	{
		renderer.enabled = MenuPrefabLoader.loader.onGamePad;
	}
}
