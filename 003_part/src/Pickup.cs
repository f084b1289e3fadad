/*
 * When a collider carrying a Player enters this trigger, the selected gear is granted only if the
 * player lacks it. The grant shows a popup chosen from the loaded controller setting, passes
 * objectToDestroy to the player's matching PickUp method and then saves the gear. A player who
 * already owns that gear gets nothing.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(BoxCollider))]
public class Pickup : MonoBehaviour {
	/// <summary>
	/// Picks which of the four gear branches runs; any other value grants nothing.
	/// </summary>
	public PickupThings pickup;
	public GameObject objectToDestroy;
	
	public void OnTriggerEnter ( Collider other ) {
		Player player = other.GetComponent<Player>();
		// Stays false when the player already has the gear, so touching the trigger again neither
		// grants nor saves again.
		bool newPickup = false;
		
		if (player) {
			if (pickup == PickupThings.Glove) {
				newPickup = !player.haveGlove;
				if (newPickup) {
					SettingsConfig.Load (delegate (SettingsConfigState s) {
						// Standard controllers get two key popups, while any other controller
						// setting gets one popup with the Time hint.
						if (s.controllerChoice == ControllerSet.Standard) {
							Popup.FlashGlove(PopupTest.ChargeKeys);
							Popup.FlashGloveKeys(PopupTest.ChargeKeys);
						} else {
							Popup.FlashGlove(PopupTest.Time);
						}
					});
					player.PickUpGlove(objectToDestroy);
				}
			}
			else if (pickup == PickupThings.Blink) {
				newPickup = !player.haveBlink;
				if (newPickup) {
					SettingsConfig.Load (delegate (SettingsConfigState s) {
						if (s.controllerChoice == ControllerSet.Standard) {
							Popup.FlashBlink(PopupTest.BlinkKey);
							Popup.FlashBlinkKeys(PopupTest.BlinkKey);
						} else {
							Popup.FlashBlink(PopupTest.Time);
						}
					});
					player.PickUpBlink(objectToDestroy);
				}
			}
			else if (pickup == PickupThings.Suit) {
				newPickup = !player.haveSuit;
				if (newPickup) {
					SettingsConfig.Load (delegate (SettingsConfigState s) {
						if (s.controllerChoice == ControllerSet.Standard) {
							Popup.FlashSuit(PopupTest.SuitKey);
							Popup.FlashSuitKeys(PopupTest.SuitKey);
						} else {
							Popup.FlashSuit(PopupTest.Time);
						}
					});
					player.PickUpSuit(objectToDestroy);
				}
			}
			else if (pickup == PickupThings.Staff) {
				newPickup = !player.haveStaff;
				if (newPickup) {
					SettingsConfig.Load (delegate (SettingsConfigState s) {
						if (s.controllerChoice == ControllerSet.Standard) {
							Popup.FlashStaff(PopupTest.ChargeKeys);
							Popup.FlashStaffKeys(PopupTest.ChargeKeys);
						} else {
							Popup.FlashStaff(PopupTest.Time);
						}
					});
					player.PickUpStaff(objectToDestroy);
				}
			}
			// Saves only after a new item has been granted.
			if (newPickup) SavedGame.SaveGear(player);
		}
	}
}
