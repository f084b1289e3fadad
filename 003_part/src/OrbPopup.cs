using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The picture of a found orb, flashed in a corner of the screen: it fades in, stays for
/// timeShown seconds and fades out. The first Show makes the OrbPopup from GameConfig's prefab when
/// none exists; it stays across level loads.
/// </summary>
[Serializable]
public class OrbPopup : MonoBehaviour
{
	[NonSerialized]
	static OrbPopup _orbPopup;

	const float timeShown = 4f;

	public PopupElement element;

	public static void Show(Orb orb)
	{
		if (!_orbPopup)
		{
			_orbPopup = (OrbPopup)Instantiate(GameConfig.config.orbPopup);
			DontDestroyOnLoad(_orbPopup.gameObject);
		}
		_orbPopup.StopAllCoroutines();
		_orbPopup.StartCoroutine(_orbPopup.Flash(OrbRegister.GetTexture(orb)));
	}

	public void Awake()
	{
		_orbPopup = this;
	}

	public IEnumerator Flash(Texture2D texture)
	{
		if (texture)
		{
			element.SetTexture(texture);
		}
		element.FadeInn();
		yield return new WaitForSeconds(timeShown);
		element.FadeOut();
	}
}
