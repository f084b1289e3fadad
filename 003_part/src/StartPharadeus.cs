/*
 * Starts the boss fight when the player first enters this trigger. A static flag allows only one
 * start per scene visit, and OnSceneExit rearms it.
 */
using System;
using UnityEngine;

[Serializable]
public class StartPharadeus : SceneBehaviour
{
	public Pharadeus boss;
	
	[NonSerialized]
	private static bool canTrigger = true;
	
	public void  OnTriggerEnter( Collider col  )
	{
		if( canTrigger )
		{
			Player pl = col.GetComponent<Player>();
			if( pl )
			{
				// Cleared before the null check, so a missing boss still uses up the trigger.
				canTrigger = false;
				if( boss != null )
				{
					boss.StartBossFight();
				}
			}
		}
	}
	
	public override void  OnSceneInit()
	{
	}
	
	public override void  OnSceneEnter()
	{
	}
	
	public override void  OnSceneExit()
	{
		canTrigger = true;
	}
}
