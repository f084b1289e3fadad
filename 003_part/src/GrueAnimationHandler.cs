/*
 * Relays attack, launch and footstep calls to the Grue found once, in Awake, on the parent
 * transform.
 */
using System;
using UnityEngine;

[Serializable]
public class GrueAnimationHandler : MonoBehaviour
{
	protected Grue grue;

	public void Awake ()
	{
		grue = transform.parent.GetComponent<Grue>();
	}
	
	public void attack()
	{
		grue.endAttack();
	}
	
	public void launch()
	{
		grue.endLaunch();
	}
	
	public void footstepSound()
	{
		grue.footstepSound();
	}
}
