/*
 * Uses this object's box collider as a brief trigger hitbox for a punch, and holds a charge that
 * can't change while a punch is under way. BeginPunch locks the charge. EndPunch opens the hitbox
 * for 0.1 s and then unlocks it; without EndPunch, the lock lifts after 0.4 s.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(BoxCollider))]
public class ChargeHand : MonoBehaviour
{
	private bool punching;
	public Charge _charge;
	private bool delivering;
	private float beginPunchTime;

	public ChargeHand()
	{
		_charge = Charge.Neutral;
	}

	public Charge charge
	{
		get
		{
			return _charge;
		}
		set
		{
			// Writes made during a punch are dropped, not queued.
			if (!punching)
			{
				_charge = value;
			}
		}
	}

	public void Awake()
	{
		collider.isTrigger = true;
		// Unity sends trigger events only when a Rigidbody is involved, and a kinematic,
		// gravity-free one isn't moved by physics.
		if (!GetComponent<Rigidbody>())
		{
			Rigidbody rigidbody = (Rigidbody)gameObject.AddComponent(typeof(Rigidbody));
			rigidbody.useGravity = false;
			rigidbody.isKinematic = true;
		}
	}

	public bool Delivering()
	{
		return delivering;
	}

	public void BeginPunch()
	{
		punching = true;
		StartCoroutine(BeginPunchAndReset());
	}

	public IEnumerator BeginPunchAndReset()
	{
		beginPunchTime = Time.time;
		yield return new WaitForSeconds(0.4f);
		// A later BeginPunch resets beginPunchTime, so only the newest wait clears the lock.
		// Punches at 0 s and 0.2 s give an elapsed 0.2 at 0.4 s, which is kept, and then 0.4 at
		// 0.6 s, which clears it.
		if (!(Time.time - beginPunchTime <= 0.39f))
		{
			punching = false;
		}
		yield break;
	}

	public void EndPunch()
	{
		StartCoroutine(PunchAndRetract());
	}

	public IEnumerator PunchAndRetract()
	{
		collider.enabled = true;
		delivering = true;
		yield return new WaitForSeconds(0.1f);
		collider.enabled = false;
		delivering = false;
		punching = false;
		yield break;
	}
}
