/*
 * Waits one second after start, then flashes the glove popup and its keys popup with the
 * ChargeKeys test.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
public class PopupTester : MonoBehaviour
{
	public PopupTester()
	{
	}

	public IEnumerator Start()
	{
		yield return new WaitForSeconds(1f);
		Popup.FlashGlove(PopupTest.ChargeKeys);
		Popup.FlashGloveKeys(PopupTest.ChargeKeys);
	}
}
