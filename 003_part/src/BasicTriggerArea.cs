/*
 * Watches a box trigger for components of the types in triggingTypes and keeps each as a Suspect
 * holding its box outline. While any suspects remain, a coroutine runs every 0.1 seconds. It drops
 * suspects whose object was destroyed, or whose outline, mapped into this area's local space, no
 * longer overlaps the area. Each add or remove fires the matching hook and reports to the nearest
 * TriggerAreaCompound above this object. triggingTypes must be assigned before the first trigger
 * contact.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
[RequireComponent(typeof(BoxCollider))]
public class BasicTriggerArea : TriggerArea
{
	/// <summary>
	/// Nearest ancestor compound, found by FindCompound and notified after each local change.
	/// </summary>
	public TriggerAreaCompound areaCompound;
	public List<Suspect> suspects = new List<Suspect>();

	private Type[] _triggingTypes;

	/// <summary>
	/// True while CheckSuspects loops; clearing it stops the loop at its next pass.
	/// </summary>
	private bool runningSuspectCheck;

	public override void OnFirstEnter() {}

	public override void OnEnter(MonoBehaviour component) {}

	public override void OnEscape(MonoBehaviour component) {}

	public override void OnDead() {}

	public override void OnLastEscape() {}

	public override void OnLastDead() {}

	public bool OnDisable()
	{
		// Clearing the flag first makes any running CheckSuspects end once its current pass
		// finishes.
		runningSuspectCheck = false;
		FindCompound();
		AllSuspectsEscape();
		return false;
	}

	/// <summary>
	/// Computed on first read and then reused, so later changes to the box are not reflected.
	/// </summary>
	private Vector2[] _localAreaVertices;
	public Vector2[] localAreaVertices
	{
		get
		{
			if (_localAreaVertices == null)
			{
				_localAreaVertices = MathOfPlanes.GetVertsFromBox(this);
			}
			return _localAreaVertices;
		}
	}

	public override void Awake()
	{
		FindCompound();
	}

	/// <summary>
	/// The search starts at the parent, not this object, and keeps the first compound it meets.
	/// </summary>
	public void FindCompound()
	{
		if (areaCompound) return;

		Transform t = transform.parent;
		while (t && !areaCompound)
		{
			areaCompound = t.GetComponent<TriggerAreaCompound>();
			t = t.parent;
		}
	}

	public bool Contains(MonoBehaviour suspect)
	{
		return suspects.Exists(s => s.monoBehaviour == suspect);
	}

	public bool IsEmpty()
	{
		return suspects.Count == 0;
	}

	public void AllSuspectsEscape()
	{
		// The index never advances, because RemoveAt shifts the next suspect into slot i.
		for (int i = 0; i < suspects.Count;)
		{
			Suspect s = suspects[i];
			OnEscape(s.monoBehaviour);
			suspects.RemoveAt(i);
			if (suspects.Count == 0)
				OnLastEscape();
			// The compound is told only after removal, so its NoChildrenContains no longer finds
			// this suspect here.
			if (areaCompound)
				areaCompound.OnChildEscaped(s.monoBehaviour);
		}
	}

	public IEnumerator CheckSuspects()
	{
		runningSuspectCheck = true;
		while (runningSuspectCheck)
		{
			for (int i = 0; i < suspects.Count;)
			{
				bool escaped = false;
				bool dead = false;

				Suspect suspect = suspects[i];

				// A destroyed Unity object compares as false even though the reference is still
				// held.
				if (!suspect.monoBehaviour)
				{
					dead = true;
				}
				else
				{
					if (!MathOfIntersection.HasIntersection(localAreaVertices, OtherToLocal.Transformed(suspect.transform, transform, suspect.verts)))
						escaped = true;
				}

				if (dead)
				{
					OnDead();
					suspects.RemoveAt(i);
					if (suspects.Count == 0)
					{
						OnLastDead();
						// With no suspects left, the loop ends without waiting again; the next
						// entry starts a new coroutine.
						runningSuspectCheck = false;
					}
					if (areaCompound)
						areaCompound.OnChildDead(suspect.monoBehaviour);
				}
				else if (escaped)
				{
					OnEscape(suspect.monoBehaviour);
					suspects.RemoveAt(i);
					if (suspects.Count == 0)
					{
						OnLastEscape();
						runningSuspectCheck = false;
					}
					if (areaCompound)
						areaCompound.OnChildEscaped(suspect.monoBehaviour);
				}
				else
				{
					i++;
				}
			}
			if (runningSuspectCheck)
				yield return new WaitForSeconds(0.1f);
		}
	}

	[Serializable]
	public class Suspect
	{
		public readonly MonoBehaviour monoBehaviour;
		public readonly Transform transform;
		/// <summary>
		/// Captured once at entry from the suspect's box and transformed on every check.
		/// </summary>
		public readonly Vector2[] verts;

		public Suspect(MonoBehaviour b)
		{
			monoBehaviour = b;
			transform = b.GetComponent<Transform>();
			verts = MathOfPlanes.GetVertsFromBox(b);
		}
	}

	public void OnTriggerEnter(Collider collider)
	{
		foreach (Type triggerType in _triggingTypes)
		{
			MonoBehaviour component = (MonoBehaviour)collider.GetComponent(triggerType);
			if (component && !Contains(component))
			{
				// The count taken before Add tells whether this is the first suspect, which
				// triggers OnFirstEnter.
				int count = suspects.Count;
				suspects.Add(new Suspect(component));
				OnEnter(component);
				if (count == 0)
					OnFirstEnter();
				if (areaCompound)
					areaCompound.OnChildEnter(component);
				if (!runningSuspectCheck)
					StartCoroutine(CheckSuspects());
			}
		}
	}

	public Type[] triggingTypes
	{
		get { return _triggingTypes; }
		set { _triggingTypes = value; }
	}
}
