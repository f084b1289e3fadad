using System;
using UnityEngine;

/// <summary>
/// An area that tracks the objects of given kinds inside it. BasicTriggerArea tracks them with its
/// own box; TriggerAreaCompound joins the basic areas below it into one. Enter and escape come per
/// object, first enter when the area was empty, last escape or last dead when it empties.
/// </summary>
[Serializable]
public abstract class TriggerArea : SceneBehaviour
{
	public abstract void OnFirstEnter ();

	public abstract void OnEnter (MonoBehaviour component);

	public abstract void OnEscape (MonoBehaviour component);

	/// <summary>
	/// An object was destroyed while inside; it is gone, so none is passed.
	/// </summary>
	public abstract void OnDead ();

	public abstract void OnLastEscape ();

	public abstract void OnLastDead ();
}
