/*
 * Relays each of its parameterless calls to the same-named method on the assigned King; the one
 * exception is HurtSoundEffect, which calls HurtEffectSound.
 */
using UnityEngine;

[System.Serializable]
public class KingAnimationLink : MonoBehaviour
{
	/// <summary>
	/// Must be assigned before any call, because every method uses it without a null check.
	/// </summary>
	public King king;
	
	public void EnergyAttackSpawn(){king.EnergyAttackSpawn();}
	public void SwordColliderOn(){king.SwordColliderOn();}
	public void SwordColliderOff(){king.SwordColliderOff();}
	public void SwordHitGround(){king.SwordHitGround();}
	public void MoveDeflectorForward(){king.MoveDeflectorForward();}
	public void ResetDeflector(){king.ResetDeflector();}
	public void SpawnBubble(){king.SpawnBubble();}
	public void BurstBubble(){king.BurstBubble();}
	public void BubbleSwordSlashDone(){king.BubbleSwordSlashDone();}
	public void Shout(){king.Shout();}
	public void HurtShout(){king.HurtShout();}
	public void HurtSoundEffect () {king.HurtEffectSound();}
	public void RunAttackSoundStart () {king.RunAttackSoundStart();}
	public void CrownOnGround () {king.CrownOnGround();}
}
