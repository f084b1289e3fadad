/*
 * When awakened in play mode, marks itself spent and detaches to the scene root unless
 * willEscapeToRoot is cleared. It then tags and flags its GameObject so that it is not saved.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class PersistentInGameTime : MonoBehaviour
{
	[NonSerialized]
	public bool spent;

	[NonSerialized]
	public bool willEscapeToRoot;

	public PersistentInGameTime ()
	{
		willEscapeToRoot = true;
	}

	public void Awake ()
	{
		if (Application.isPlaying) {
			spent = true;
			if (willEscapeToRoot)
				transform.parent = null;
			gameObject.tag = "DontSave";
			gameObject.hideFlags = HideFlags.DontSave | HideFlags.NotEditable;
		}
	}
}
