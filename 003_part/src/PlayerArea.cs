/*
 * Declares the hooks that player areas and compounds override for entries, last exits and
 * travelers.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class PlayerArea : MonoBehaviour
{
	public abstract void OnFirstPlayerEnter();
	
	public abstract void OnLastPlayerDead();
	
	public abstract void OnLastPlayerEscaped();
	
	public abstract void OnTravelerEnter(Traveler t);
}
