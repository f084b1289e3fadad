using System;
using UnityEngine;

/// <summary>
/// A basic trigger area that tracks whatever is rain aware. Under a RainyAreaCompound it makes up
/// the compound's shape; RainyArea adds the rain itself.
/// </summary>
[Serializable]
public class BasicRainyArea : BasicTriggerArea
{
	public override void Awake () {
		base.Awake();
		triggingTypes = new Type[] { typeof(IRainAware) };
	}
}
