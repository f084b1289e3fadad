/*
 * Player area that, on first entry, publishes its root scene's index in the static activeExtension
 * and saves that the scene's extension was detected; the last player leaving or dying clears it.
 */
using System;
using UnityEngine;

[Serializable()]
public class SceneExtension : BasicPlayerArea
{
	[NonSerialized()]
	public static int activeExtension = -1;
	int index;
	string sceneName;
	
	public override void Awake() {
		base.Awake();
		var transform = this.transform;
		while (transform.parent)
			transform = transform.parent;
		Scene scene = transform.GetComponent<Scene>();
		if (scene) {
			sceneName = scene.gameObject.name;
			index = SceneIndexRegister.GetIndex(sceneName);
		}
	}

	public override void OnFirstPlayerEnter() {
		activeExtension = index;
		SavedGame.SetSceneExtensionDetected(sceneName, true);
	}
	// Left alone when the player has since entered another extension.
	public override void OnLastPlayerEscaped() { if (activeExtension == index) activeExtension = -1; }
	public override void OnLastPlayerDead() { if (activeExtension == index) activeExtension = -1; }
	
}
