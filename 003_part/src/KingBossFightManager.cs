/*
 * Coordinates the king boss fight and publishes itself through the static manager field. When a
 * collider with a Player component enters its required BoxCollider trigger, it starts the fight
 * once. fightStarted blocks repeats until ResetFight, which runs on scene init and on scene exit.
 * Its event methods, apart from StartStageOne and StartMusic, forward the event unchanged to every
 * element in bossFightElements in array order.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof(BoxCollider))]
public class KingBossFightManager : SceneBehaviour
{
	public bool startAtEnd;
	public AmbienceTrigger musicTrigger;
	public AmbienceTrigger[] musicStoppers;
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static KingBossFightManager manager;
	public KingBossElement[] bossFightElements;
	
	private bool fightStarted;
	
	public void Awake ()
	{
		manager = this;
	}
	
	/// <summary>
	/// Clears the start guard first, so the trigger can start the fight again, and then resets
	/// every element.
	/// </summary>
	public void ResetFight ()
	{
		fightStarted = false;
		foreach (KingBossElement x in bossFightElements)
		{
			x.ResetFight();
		}
	}
	
	public override void OnSceneEnter (){}
	public override void OnSceneExit ()
	{
		ResetFight();
	}
	public override void OnSceneInit ()
	{
		ResetFight();
	}
	
	public void OnTriggerEnter (Collider col)
	{
		// Colliders without a Player component are ignored.
		Player player = col.GetComponent<Player>();
		if (player && !fightStarted)
		{
			fightStarted = true;
			// In the editor with startAtEnd set, the fight skips to its end. Each element that
			// also has a King component gets QuickDeath, and no element receives StartFight.
			if (startAtEnd && Application.isEditor)
			{
				foreach (KingBossElement x in bossFightElements)
				{
					King king = x.GetComponent<King>();
					if (king)
						king.QuickDeath();
				}
				return;
			}
			foreach (KingBossElement x in bossFightElements)
			{
				x.StartFight();
			}
		}
	}
	
	public void StartMusic ()
	{
		// The fight music is started first, and then each listed ambience trigger is stopped.
		musicTrigger.TrigStart(false);
		foreach (AmbienceTrigger x in musicStoppers)
		{
			x.TrigStop(false);
		}
	}
	
	
	
	public void StartStageOne ()
	{
	}
	public void StartStageTwo ()
	{
		foreach (KingBossElement x in bossFightElements)
		{
			x.StartStageTwo();
		}
	}
	public void StartStageThree ()
	{
		foreach (KingBossElement x in bossFightElements)
		{
			x.StartStageThree();
		}
	}
	
	public void CrownDead ()
	{
		foreach (KingBossElement x in bossFightElements)
		{
			x.CrownDead();
		}
	}
	
	public void KingDead ()
	{
		foreach (KingBossElement x in bossFightElements)
		{
			x.KingDead();
		}
	}
	
	public void ChargeAttackStart ()
	{
		foreach (KingBossElement x in bossFightElements)
		{
			x.ChargeAttackStart();
		}
	}
	public void ChargeAttackFinnish ()
	{
		foreach (KingBossElement x in bossFightElements)
		{
			x.ChargeAttackFinnish();
		}
	}
	
	public void LargeEnergyAttackStart ()
	{
		foreach (KingBossElement x in bossFightElements)
		{
			x.LargeEnergyAttackStart();
		}
	}
	
	public void SpinnersOn ()
	{
		foreach (KingBossElement x in bossFightElements)
		{
			x.SpinnersOn();
		}
	}
	public void SpinnersDoubleSpeed ()
	{
		foreach (KingBossElement x in bossFightElements)
		{
			x.SpinnersDoubleSpeed();
		}
	}
	
	public void SpinnersOff ()
	{
		foreach (KingBossElement x in bossFightElements)
		{
			x.SpinnersOff();
		}
	}
	
	public void KingEscalateLeft1 ()
	{
		foreach (KingBossElement x in bossFightElements)
		{
			x.KingEscalateLeft1();
		}
	}
	public void KingEscalateLeft2 ()
	{
		foreach (KingBossElement x in bossFightElements)
		{
			x.KingEscalateLeft2();
		}
	}
	public void KingEscalateRight1 ()
	{
		foreach (KingBossElement x in bossFightElements)
		{
			x.KingEscalateRight1();
		}
	}
	public void KingEscalateRight2 ()
	{
		foreach (KingBossElement x in bossFightElements)
		{
			x.KingEscalateRight2();
		}
	}
	public void KingEscalationReset()
	{
		foreach (KingBossElement x in bossFightElements)
		{
			x.KingEscalationReset();
		}
	}
	
	
	public void CrownPickedUp ()
	{
		foreach (KingBossElement x in bossFightElements)
		{
			x.CrownPickedUp();
		}
	}
}
