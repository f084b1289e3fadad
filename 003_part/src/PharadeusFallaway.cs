/*
 * An empty component: its constructor, Start and Update do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class PharadeusFallaway : MonoBehaviour
{
	
	public PharadeusFallaway()
	{
	}
	
	public void  Start()
	{
	}
	
	public void  Update()
	{
	}
}
