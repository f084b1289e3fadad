/*
 * Loads the named scene when the first player enters, unless a root object with that name already
 * exists.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneLoaderArea : BasicPlayerArea
{
	public string scene;
	
	public override void OnFirstPlayerEnter () {
		if (!GameObject.Find("/" + scene)) {
			StartCoroutine(SceneLoader.LoadManually(scene));
		}
	}
}
