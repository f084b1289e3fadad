/*
 * On each push it releases the spring button, using the SpringButton on this object when none is
 * assigned.
 */
using System;
using UnityEngine;

[Serializable]
public class PBSpringButtonLockRelease : MonoBehaviour, IPBListener
{
	public SpringButton springButton;

	public void Awake()
	{
		if (!springButton)
			springButton = GetComponent<SpringButton>();
	}

	public void OnPushButton()
	{
		springButton.Release();
	}
}
