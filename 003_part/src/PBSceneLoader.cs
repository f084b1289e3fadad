/*
 * Loads the scene named in sceneName when its push button fires.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class PBSceneLoader : MonoBehaviour, IPBListener
{
	public string sceneName;

	public virtual void OnPushButton ()
	{
		Application.LoadLevel (sceneName);
	}
}
