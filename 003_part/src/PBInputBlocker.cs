/*
 * Calls BlockNone on the player input controller at each push-button event. If a menu loader
 * exists, it then sets menuBlocked, with blockMenuLoader winning over unblockMenuLoader.
 */
using System;
using UnityEngine;

[Serializable]
public class PBInputBlocker : MonoBehaviour, IPBListener
{
	public bool blockMenuLoader;
	public bool unblockMenuLoader;
	
	public void OnPushButton () {		
		
		PlayerInputController.controller.BlockNone();
		
		if (MenuPrefabLoader.loader) {
			if (blockMenuLoader) MenuPrefabLoader.loader.menuBlocked = true;
			else if (unblockMenuLoader) MenuPrefabLoader.loader.menuBlocked = false;
		}
		
	}
}
