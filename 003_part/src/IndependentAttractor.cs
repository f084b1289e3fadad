using UnityEngine;
using System;

// An IndependentAttractor doesn't depend on scene notifications to turn on.
[Serializable]
public class IndependentAttractor : Attractor
{
	/// <summary>
	/// Left empty so scene notifications never toggle this attractor.
	/// </summary>
	public override void OnSceneInit()
	{}
	
	public override void OnSceneEnter()
	{}
	
	public override void OnSceneExit()
	{}
}
