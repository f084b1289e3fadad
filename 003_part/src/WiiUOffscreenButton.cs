using System;
using UnityEngine;

/// <summary>
/// The WiiU touch button that moves the game between the TV and the GamePad; its icon shows the
/// screen the game will move to.
/// </summary>
[Serializable]
public class WiiUOffscreenButton : MonoBehaviour
{
	[NonSerialized]
	public static WiiUOffscreenButton button;

	public GameObject toGamePadIcon;

	public GameObject toTVIcon;

	public void Awake()
	{
		button = this;
	}

	public void AdjustIcon()
	{
		bool onGamePad = MenuPrefabLoader.loader.onGamePad;
		toGamePadIcon.SetActive(!onGamePad);
		toTVIcon.SetActive(onGamePad);
	}
}
