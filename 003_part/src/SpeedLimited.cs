using UnityEngine;
using System;

/// <summary>
/// An alternative to the FixedDrag, this one ignores the active drag value when the object is moving
/// below the max speed. It is invisible to the user. This is the better option if the game contains
/// multiple sources of drag.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[Serializable]
public class SpeedLimited : MonoBehaviour
{
	/// <summary>
	/// The max speed. Note that this is a soft limit; the object can accelerate past this speed under certain conditions.
	/// </summary>
	public float maxSpeed;
	
	private float maxSpeedSqr;
	
	private float defaultDrag;
	
	private Rigidbody localbody;

	public void Awake()
	{
		localbody = rigidbody;
		// Cached once, so changing maxSpeed after Awake affects the drag amount but not the
		// threshold.
		maxSpeedSqr = maxSpeed * maxSpeed;
		defaultDrag = localbody.drag;
	}

	public void FixedUpdate()
	{
		// Drag equals the excess speed, so it grows with overshoot and drops back to the drag set
		// at Awake once below the limit.
		if(localbody.velocity.sqrMagnitude > maxSpeedSqr)
			localbody.drag = localbody.velocity.magnitude - maxSpeed;
		else
			localbody.drag = defaultDrag;
	}
}
