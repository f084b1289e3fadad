/*
 * Forwards parameterless calls on this object to the Pharadeus in bird, one boss method for each
 * method here. bird must be assigned before any of them runs.
 */
using System;
using UnityEngine;

[Serializable]
public class PharadeusMainBodyScriptLink : MonoBehaviour
{
	public Pharadeus bird;
	
	public void  SpawnEgg()
	{
		// The egg is spawned by EggBomb on the boss; this method adds no logic of its own.
		bird.EggBomb();
	}
	
	public void  LayEggSound()
	{
		bird.EggLaySound();
	}
	
	public void  Lightning()
	{
		bird.FireLightning();
	}
	
	public void  Beam()
	{
		bird.SpawnBeam();
	}
	
	public void  BeamSpawnSound()
	{
		bird.SpawnBeamSound();
	}
	
	public void  OpenHatch()
	{
		bird.OpenBottomHatch();
	}
	
	public void  PeckCage()
	{
		bird.PeckCage();
	}
	
	public void  FootStomp()
	{
		bird.FootStomp();
	}
	
	public void  PainedHowl()
	{
		bird.PainedHowl();
	}
	
	public void  StartScream()
	{
		bird.StartScream();
	}
	
	public void  ClawSound()
	{
		bird.ClawSound();
	}
	
	public void  StartClankSound()
	{
		bird.StartClankSound();
	}
}
