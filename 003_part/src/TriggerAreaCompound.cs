/*
 * Groups the BasicTriggerAreas under it into one area with its own enter, escape and death hooks.
 * Children report through OnChildEnter, OnChildEscaped and OnChildDead after updating their own
 * lists. A suspect counts as gone only when no child still holds it. The last hooks fire only once
 * every child is empty.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public abstract class TriggerAreaCompound : TriggerArea
{
	[NonSerialized]
	public BasicTriggerArea[] childAreas = new BasicTriggerArea[]{};

	bool hasSuspects;
	bool childAreasPopulated;

	List<MonoBehaviour> suspects = new List<MonoBehaviour>();

	public override void OnFirstEnter() {}

	public override void OnEnter(MonoBehaviour t) {}

	public override void OnEscape(MonoBehaviour t) {}

	public override void OnDead() {}

	public override void OnLastEscape() {}

	public override void OnLastDead() {}

	public override void Awake()
	{
		PopulateChildAreas();
	}

	public void PopulateChildAreas()
	{
		List<BasicTriggerArea> newAreas = new List<BasicTriggerArea>();
		// Includes this object's own components and only appends areas not already listed.
		foreach (BasicTriggerArea area in GetComponentsInChildren<BasicTriggerArea>())
		{
			if (Array.IndexOf(childAreas, area) < 0)
				newAreas.Add(area);
		}
		childAreas = (BasicTriggerArea[])RuntimeServices.AddArrays(typeof(BasicTriggerArea), childAreas, newAreas.ToArray());
		childAreasPopulated = true;
	}

	public bool NoSuspects()
	{
		foreach (BasicTriggerArea area in childAreas)
		{
			if (!area.IsEmpty())
				return false;
		}
		return true;
	}

	public bool NoChildrenContains(MonoBehaviour suspect)
	{
		foreach (BasicTriggerArea area in childAreas)
		{
			if (area.Contains(suspect))
				return false;
		}
		return true;
	}

	public void OnChildEnter(MonoBehaviour suspect)
	{
		if (!suspects.Contains(suspect))
		{
			suspects.Add(suspect);
			OnEnter(suspect);
		}
		// hasSuspects makes OnFirstEnter fire once per occupied period, however many children
		// report entries.
		if (!hasSuspects)
		{
			OnFirstEnter();
			hasSuspects = true;
		}
	}

	public void OnChildEscaped(MonoBehaviour suspect)
	{
		// This relies on the reporting child having already removed the suspect from its list.
		if (NoChildrenContains(suspect))
		{
			suspects.Remove(suspect);
			OnEscape(suspect);
			// Checks the children's lists rather than the local list.
			if (NoSuspects())
			{
				OnLastEscape();
				hasSuspects = false;
			}
		}
	}

	public void OnChildDead(MonoBehaviour suspect)
	{
		if (NoChildrenContains(suspect))
		{
			suspects.Remove(suspect);
			OnDead();
			if (NoSuspects())
			{
				OnLastDead();
				hasSuspects = false;
			}
		}
	}
}
