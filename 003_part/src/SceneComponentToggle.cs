/*
 * Enables the target behaviour only while its scene is entered, disabling it on scene init and on
 * exit.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable()]
public class SceneComponentToggle : SceneBehaviour
{
	public Behaviour target;
    
	public override void OnSceneInit() { target.enabled = false; }
	public override void OnSceneEnter() { target.enabled = true; }
	public override void OnSceneExit() { target.enabled = false; }
}
