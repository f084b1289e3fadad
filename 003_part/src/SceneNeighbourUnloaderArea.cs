/*
 * Runs the assigned SceneNeighbourController with a null argument when the first player enters.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneNeighbourUnloaderArea : BasicPlayerArea
{
	public SceneNeighbourController sceneNeighbourController;
	
	public override void OnFirstPlayerEnter () {
		sceneNeighbourController.Operate(null);
	}
}
