/*
 * Logs the Boo runtime version once when the component starts.
 */
using System;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class Version : MonoBehaviour
{
	public Version()
	{
	}

	public void Start()
	{
		Debug.Log(Builtins.BooVersion);
	}
}
