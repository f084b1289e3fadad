/*
 * Activates the target object on scene entry; nothing here deactivates it.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable()]
public class SceneGameObjectActivator : SceneBehaviour
{
	public GameObject target;
	
	public override void OnSceneEnter() { target.SetActive(true); }
}
