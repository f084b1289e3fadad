using System;
using UnityEngine;

/// <summary>
/// A trigger area compound whose child areas track the components of type T; the compound hands
/// them on typed.
/// </summary>
[Serializable]
public class GenericTriggerAreaCompound<T> : TriggerAreaCompound where T : MonoBehaviour
{
	public override void Awake () {
		base.Awake();
		foreach (BasicTriggerArea area in childAreas)
			area.triggingTypes = new Type[] { typeof(T) };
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
