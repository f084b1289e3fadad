/*
 * On start, triggers Popup's FlashBlink and FlashBlinkKeys with PopupTest.BlinkKey.
 */
using System;
using UnityEngine;

[Serializable]
public class OrbPopupTester : MonoBehaviour
{
	public OrbPopupTester()
	{
	}

	public void Start()
	{
		Popup.FlashBlink(PopupTest.BlinkKey);
		Popup.FlashBlinkKeys(PopupTest.BlinkKey);
	}
}
