/*
 * Base class for the objects the boss fight manager notifies. Each virtual hook has an empty body,
 * so a subclass overrides only the events it reacts to.
 */
using UnityEngine;

[System.Serializable]
public class KingBossElement : MonoBehaviour
{
	/// <summary>
	/// The manager calls this on scene init and on scene exit, so overrides should put the element
	/// back in its pre-fight state.
	/// </summary>
	public virtual void ResetFight (){}
	
	public virtual void StartFight (){}
	
	public virtual void StartStageOne (){}
	public virtual void StartStageTwo (){}
	public virtual void StartStageThree (){}
	
	public virtual void CrownDead (){}
	
	public virtual void KingDead (){}
	
	//ATTACKS
	public virtual void ChargeAttackStart (){}
	public virtual void ChargeAttackFinnish (){}
	
	public virtual void LargeEnergyAttackStart (){}
	
	public virtual void SpinnersOn (){}
	public virtual void SpinnersDoubleSpeed (){}
	public virtual void SpinnersOff (){}
	
	public virtual void KingEscalateLeft1 (){}
	public virtual void KingEscalateLeft2 (){}
	public virtual void KingEscalateRight1 (){}
	public virtual void KingEscalateRight2 (){}
	public virtual void KingEscalationReset (){}
	
	
	//TREASURE
	public virtual void CrownPickedUp (){}
	
	
}
