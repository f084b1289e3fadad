/*
 * Holds an animation name that controllers build clip names from.
 */
using System;
using UnityEngine;

[Serializable]
public class MonsterAnimation
{
	protected string _name;

	public virtual string name {
		get { return this._name; }
		set { _name = value; }
	}
}
