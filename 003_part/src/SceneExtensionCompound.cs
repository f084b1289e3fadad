/*
 * Compound player area that sets and clears SceneExtension.activeExtension the way SceneExtension
 * does, using its root scene's name and index.
 */
using System;
using UnityEngine;

[Serializable()]
public class SceneExtensionCompound : PlayerAreaCompound
{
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
		SceneExtension.activeExtension = index;
		SavedGame.SetSceneExtensionDetected(sceneName, true);
	}
	/// <summary>
	/// Unlike SceneExtension, this clears activeExtension even when another extension has set it
	/// since.
	/// </summary>
	public override void OnLastPlayerEscaped() { SceneExtension.activeExtension = -1; }
	public override void OnLastPlayerDead() { SceneExtension.activeExtension = -1; }
	
}
