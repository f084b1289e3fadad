/*
 * Groups a body's ground and ceiling ContactData with a front direction; nothing here creates the
 * contacts, so both stay null until assigned.
 */
using System;
using UnityEngine;

[Serializable]
public class SurroundingsData
{
	protected ContactData _ground;
	protected ContactData _ceiling;
	protected long _frontDirection;

	public SurroundingsData()
	{
	}

	public ContactData ground
	{
		get
		{
			return _ground;
		}
		set
		{
			_ground = value;
		}
	}

	public ContactData ceiling
	{
		get
		{
			return _ceiling;
		}
		set
		{
			_ceiling = value;
		}
	}

	public long frontDirection
	{
		get
		{
			return _frontDirection;
		}
		set
		{
			_frontDirection = value;
		}
	}
}
