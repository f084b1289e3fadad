/*
 * Start runs after this object's Awake, when the listeners are already gathered.
 */
using System;
using UnityEngine;

[Serializable]
public class PBTriggerOnStart : PBTrigger
{
	public void Start() {
		PushButton();
	}
}
