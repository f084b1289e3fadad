using System;
using UnityEngine;

/// <summary>
/// A basic trigger area that tracks the components of type T and hands them on typed.
/// </summary>
[Serializable]
public class BasicGenericTriggerArea<T> : BasicTriggerArea where T : MonoBehaviour
{
	public override void Awake () {
		base.Awake();
		triggingTypes = new Type[] { typeof(T) };
	}

	public override void OnEnter (MonoBehaviour component) {
		OnEnter((T)component);
	}

	public override void OnEscape (MonoBehaviour component) {
		OnEscape((T)component);
	}

	public virtual void OnEnter (T component) {}

	public virtual void OnEscape (T component) {}
}
