using System;
using UnityEngine;

/// <summary>
/// The game's logo on the WiiU's second screen while the main menu is up; hidden once play starts
/// or when the game itself is on the GamePad.
/// </summary>
[Serializable]
public class WiiUMainMenuLogo : MonoBehaviour
{
	[NonSerialized]
	static WiiUMainMenuLogo logo;

	public void Awake()
	{
		logo = this;
	}

	public static void Show()
	{
		if (logo)
		{
			logo.renderer.enabled = true;
		}
	}

	public static void Hide()
	{
		if (logo)
		{
			logo.renderer.enabled = false;
		}
	}
}
