using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The tutorial popups: one PopupElement per popup_type (an item's picture and its keys' picture),
/// each with a static Flash that shows it on the one Popup. A popup fades in and fades out once its
/// test passes: after a while for Time, or once the keys it shows are pressed, but never before it
/// has been seen for minimumTime. The first Flash makes the Popup from GameConfig's prefab when
/// none exists; it stays across level loads.
/// </summary>
[Serializable]
public class Popup : MonoBehaviour {
	[NonSerialized]
	static Popup _popup;

	public static Popup popup {
		get {
			if (!_popup) {
				_popup = (Popup)Instantiate(GameConfig.config.popup);
				DontDestroyOnLoad(_popup.gameObject);
			}
			return _popup;
		}
	}

	const float minimumTime = 2f;
	const float timeShown = 6f;

	// popup_type Glove, GloveKeys, Blink, BlinkKeys, Suit, SuitKeys, Staff, StaffKeys, Map, MapKeys
	public PopupElement GlovePopup;
	public PopupElement GloveKeysPopup;
	public PopupElement BlinkPopup;
	public PopupElement BlinkKeysPopup;
	public PopupElement SuitPopup;
	public PopupElement SuitKeysPopup;
	public PopupElement StaffPopup;
	public PopupElement StaffKeysPopup;
	public PopupElement MapPopup;
	public PopupElement MapKeysPopup;

	public static void FlashGlove(PopupTest test) { Popup.popup._FlashGlove(test); }
	private void _FlashGlove(PopupTest test) { StartCoroutine(Show(this.GlovePopup, test)); }
	public static void FlashGloveKeys(PopupTest test) { Popup.popup._FlashGloveKeys(test); }
	private void _FlashGloveKeys(PopupTest test) { StartCoroutine(Show(this.GloveKeysPopup, test)); }
	public static void FlashBlink(PopupTest test) { Popup.popup._FlashBlink(test); }
	private void _FlashBlink(PopupTest test) { StartCoroutine(Show(this.BlinkPopup, test)); }
	public static void FlashBlinkKeys(PopupTest test) { Popup.popup._FlashBlinkKeys(test); }
	private void _FlashBlinkKeys(PopupTest test) { StartCoroutine(Show(this.BlinkKeysPopup, test)); }
	public static void FlashSuit(PopupTest test) { Popup.popup._FlashSuit(test); }
	private void _FlashSuit(PopupTest test) { StartCoroutine(Show(this.SuitPopup, test)); }
	public static void FlashSuitKeys(PopupTest test) { Popup.popup._FlashSuitKeys(test); }
	private void _FlashSuitKeys(PopupTest test) { StartCoroutine(Show(this.SuitKeysPopup, test)); }
	public static void FlashStaff(PopupTest test) { Popup.popup._FlashStaff(test); }
	private void _FlashStaff(PopupTest test) { StartCoroutine(Show(this.StaffPopup, test)); }
	public static void FlashStaffKeys(PopupTest test) { Popup.popup._FlashStaffKeys(test); }
	private void _FlashStaffKeys(PopupTest test) { StartCoroutine(Show(this.StaffKeysPopup, test)); }
	public static void FlashMap(PopupTest test) { Popup.popup._FlashMap(test); }
	private void _FlashMap(PopupTest test) { StartCoroutine(Show(this.MapPopup, test)); }
	public static void FlashMapKeys(PopupTest test) { Popup.popup._FlashMapKeys(test); }
	private void _FlashMapKeys(PopupTest test) { StartCoroutine(Show(this.MapKeysPopup, test)); }

	public void Awake () {
		_popup = this;
	}

	/// <summary>
	/// A key pressed while the popup is still within minimumTime counts once that time is up.
	/// </summary>
	public IEnumerator Show (PopupElement element, PopupTest test) {
		element.FadeInn();
		float start = Time.time;
		bool passed = false;
		while (!passed || Time.time < start + minimumTime) {
			passed = passed || (test == PopupTest.Time ? Time.time >= start + timeShown : KeysPressed(test));
			yield return null;
		}
		element.FadeOut();
	}

	static bool KeysPressed (PopupTest test) {
		switch (test) {
			case PopupTest.ChargeKeys: return TeslagradInput.GetKey(InputType.Positive) || TeslagradInput.GetKey(InputType.Negative);
			case PopupTest.MoveKeys: return TeslagradInput.GetKey(InputType.MoveLeft) || TeslagradInput.GetKey(InputType.MoveRight);
			case PopupTest.SuitKey: return TeslagradInput.GetKey(InputType.Suit) || TeslagradInput.GetKey(InputType.SuitPositive) || TeslagradInput.GetKey(InputType.SuitNegative);
			case PopupTest.BlinkKey: return TeslagradInput.GetKey(InputType.Blink);
			case PopupTest.MapKey: return TeslagradInput.GetKey(InputType.Map);
		}
		return false;
	}
}
