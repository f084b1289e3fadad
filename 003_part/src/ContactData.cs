/*
 * Records one contact surface for a body: whether it touches now, its friction, its rigidbody, and
 * a speed that follows that rigidbody unless overridden.
 */
using System;
using UnityEngine;

[Serializable]
public class ContactData
{
	protected bool _antiStop;
	protected bool _contact;
	protected float _friction;
	protected Rigidbody _rigidbody;
	protected float _graceTime;
	protected Vector3 _speed;
	private bool _useCustomSpeed;

	public ContactData()
	{
	}

	public bool recentContact
	{
		get
		{
			// After contact ends, the result stays true until graceDuration has passed since
			// graceTime, so brief gaps still count as contact.
			if (!_contact)
			{
				return Time.time < _graceTime + ContactAwareBody.graceDuration;
			}
			return true;
		}
	}

	public Vector3 speed
	{
		get
		{
			if (!_useCustomSpeed)
			{
				if (!rigidbody)
				{
					return Vector3.zero;
				}
				return rigidbody.velocity;
			}
			return _speed;
		}
		set
		{
			// Once set, the custom speed replaces the rigidbody velocity for good; nothing here
			// switches back.
			_useCustomSpeed = true;
			_speed = value;
		}
	}

	public bool antiStop
	{
		get
		{
			return _antiStop;
		}
		set
		{
			_antiStop = value;
		}
	}

	public bool contact
	{
		get
		{
			return _contact;
		}
		set
		{
			_contact = value;
		}
	}

	public float friction
	{
		get
		{
			return _friction;
		}
		set
		{
			_friction = value;
		}
	}

	public Rigidbody rigidbody
	{
		get
		{
			return _rigidbody;
		}
		set
		{
			_rigidbody = value;
		}
	}

	public float graceTime
	{
		get
		{
			return _graceTime;
		}
		set
		{
			_graceTime = value;
		}
	}
}
