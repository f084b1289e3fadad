/*
 * Plays the RotateLshape animation on lshape when any collider carrying a Tag component enters
 * this object's trigger.
 */
using System;
using UnityEngine;

[Serializable]
public class LshapeMover : MonoBehaviour
{
	public GameObject lshape;
	
	public void  Start()
	{
	}
	
	public void  Update()
	{
	}
	
	public void  OnTriggerEnter( Collider other  )
	{
		Tag tag = other.GetComponent<Tag>();
		if (tag)
			lshape.animation.Play("RotateLshape");
	}
}
