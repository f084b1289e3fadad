/*
 * Two test areas for VoltWalker: a plain generic trigger area with no behaviour of its own, and a
 * compound that logs each enter, escape and death event, passing the walker as log context where
 * there is one.
 */
using System;
using UnityEngine;

[Serializable]
public class VoltWalkerAreaBasicTest : BasicGenericTriggerArea<VoltWalker> {
}

[Serializable]
public class VoltWalkerAreaCompoundTest : GenericTriggerAreaCompound<VoltWalker> {
	public override void OnFirstEnter() { Debug.Log("first voltwalker enter"); }
	public override void OnEnter(VoltWalker v) { Debug.Log("standard voltwalker enter " + v, v); }
	public override void OnEscape(VoltWalker v) { Debug.Log("standard voltwalker escaped " + v, v); }
	public override void OnDead() { Debug.Log("standard voltwalker dead"); }
	public override void OnLastEscape() { Debug.Log("last voltwalker escaped"); }
	public override void OnLastDead() { Debug.Log("last voltwalker dead"); }
}
