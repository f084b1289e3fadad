using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The King. Once the fight starts he faces the player and goes round his attacks: energy wave,
/// sword run, bubble, large energy attack. Each is a clip on his body whose events, forwarded by
/// KingAnimationLink, spawn the attack. His front box deflects the staff; a staff in his back box
/// costs him a life, stage two at the first lost life, stage three at the second. With no lives
/// left he dies, his death clip drops the crown, and the fight's elements hear KingDead.
/// </summary>
[System.Serializable]
public class King : KingBossElement
{
	public int lives = 3;
	[HideInInspector]
	public int livesLeft = 3;
	public Animation anim;
	public float pauseBetweenAttacks = 1.5f;
	public KingEnergyAttack energyAttackPrefab;
	public Transform energyAttackSpawn;
	/// <summary>
	/// Where an energy wave stops, by the side he faces.
	/// </summary>
	public Transform arenaLeft;
	public Transform arenaRight;
	public Collider swordKillZone;
	public Transform deflector;
	/// <summary>
	/// Local offset of the deflector while it is forward. Like his sprites, he faces left at a
	/// positive x scale.
	/// </summary>
	public Vector3 deflectorForwardOffset = new Vector3(-1, 0, 0);
	/// <summary>
	/// Shown at the staff's tip while the staff is deflected, tinted with the staff's charge.
	/// </summary>
	public Renderer deflectEffect;
	public KingAntiEscapeBubble bubblePrefab;
	public Transform bubbleOrigin;
	/// <summary>
	/// The whole crown, hidden until his death clip puts it on the ground.
	/// </summary>
	public GameObject crown;
	
	private KingSounds localSoundConfig;
	private AudioSourcePool audioSources;
	private Vector3 deflectorRestPosition;
	private KingAntiEscapeBubble bubble;
	private List<KingEnergyAttack> energyAttacks = new List<KingEnergyAttack>();
	private int nextAttack;
	private bool fighting;
	private bool hurt;
	private bool dead;
	private bool charging;
	private bool deflecting;
	private bool crownTaken;
	
	public void Awake ()
	{
		audioSources = GetComponent<AudioSourcePool>();
		localSoundConfig = SoundConfig.config.bosses.king;
		deflectorRestPosition = deflector.localPosition;
		livesLeft = lives;
	}
	
	public override void ResetFight ()
	{
		StopAllCoroutines();
		livesLeft = lives;
		nextAttack = 0;
		fighting = false;
		hurt = false;
		dead = false;
		charging = false;
		swordKillZone.enabled = false;
		ResetDeflector();
		StopDeflecting();
		if (bubble)
			bubble.RemoveBubble();
		bubble = null;
		foreach (KingEnergyAttack e in energyAttacks)
		{
			if (e)
				Destroy(e.gameObject);
		}
		energyAttacks.Clear();
		// A crown the player carries is his now and stays where it is.
		if (!crownTaken)
			crown.SetActive(false);
		anim.Play("Idle");
	}
	
	public override void StartFight ()
	{
		if (fighting || dead)
			return;
		fighting = true;
		KingBossFightManager.manager.StartMusic();
		Shout();
		StartCoroutine(AttackCycle());
	}
	
	public override void CrownPickedUp ()
	{
		crownTaken = true;
	}
	
	/// <summary>
	/// One attack after another, a pause before each. The bubble attack ends the loop: the bubble
	/// has to come back to him first, and BubbleSwordSlashDone starts the loop again.
	/// </summary>
	public IEnumerator AttackCycle ()
	{
		while (true)
		{
			anim.Play("Idle");
			yield return new WaitForSeconds(pauseBetweenAttacks);
			FacePlayer();
			int attack = nextAttack;
			nextAttack = (nextAttack + 1) % 4;
			if (attack == 0)
			{
				yield return PlayAttack("EnergyAttack");
			}
			else if (attack == 1)
			{
				charging = true;
				KingBossFightManager.manager.ChargeAttackStart();
				yield return PlayAttack("RunAttack");
				FinishCharge();
			}
			else if (attack == 2)
			{
				yield return PlayAttack("BubbleSpawn");
				anim.Play("BubbleHold");
				yield break;
			}
			else
			{
				KingBossFightManager.manager.LargeEnergyAttackStart();
				yield return PlayAttack("LargeEnergyAttack");
			}
		}
	}
	
	private WaitForSeconds PlayAttack (string clip)
	{
		anim.Play(clip);
		return new WaitForSeconds(anim[clip].length);
	}
	
	private void FinishCharge ()
	{
		if (charging)
		{
			charging = false;
			SwordColliderOff();
			KingBossFightManager.manager.ChargeAttackFinnish();
		}
	}
	
	/// <summary>
	/// Front: the staff is deflected while it stays in the box. Back: he is hurt, once per hurt clip
	/// however often the staff's pulsing trigger enters again.
	/// </summary>
	public void HitByStaff (bool isBackBox, Vector3 staffPosition, Charge charge)
	{
		if (dead)
			return;
		if (isBackBox)
		{
			if (fighting && !hurt)
				Hurt();
		}
		else if (!deflecting)
		{
			deflecting = true;
			deflectEffect.gameObject.SetActive(true);
			deflectEffect.material.SetColor("_TintColor", ChargeColor(charge));
			UpdateStaffPosition(staffPosition);
			SoundConfig.play(
					audioSources.GetIdle(),
					localSoundConfig.blockStaffFullSound,
					SoundPriority.NearbyObject(transform.position));
		}
	}
	
	public void UpdateStaffPosition (Vector3 staffPosition)
	{
		if (deflecting)
			deflectEffect.transform.position = staffPosition;
	}
	
	public void StopDeflecting ()
	{
		deflecting = false;
		deflectEffect.gameObject.SetActive(false);
	}
	
	private Color ChargeColor (Charge charge)
	{
		if (charge == Charge.Positive)
			return ColorConfig.config.positiveColor;
		if (charge == Charge.Negative)
			return ColorConfig.config.negativeColor;
		return ColorConfig.config.neutralColor;
	}
	
	/// <summary>
	/// Breaks off the attack under way; the hurt clip carries the shout and hit sound events.
	/// </summary>
	private void Hurt ()
	{
		StopAllCoroutines();
		hurt = true;
		livesLeft--;
		FinishCharge();
		SwordColliderOff();
		BurstBubble();
		if (livesLeft <= 0)
		{
			Die(false);
			return;
		}
		if (lives - livesLeft == 1)
		{
			KingBossFightManager.manager.StartStageTwo();
			KingBossFightManager.manager.SpinnersOn();
		}
		else if (lives - livesLeft == 2)
		{
			KingBossFightManager.manager.StartStageThree();
			KingBossFightManager.manager.SpinnersDoubleSpeed();
		}
		StartCoroutine(Recover());
	}
	
	public IEnumerator Recover ()
	{
		yield return PlayAttack("Hurt");
		hurt = false;
		StartCoroutine(AttackCycle());
	}
	
	/// <summary>
	/// Editor shortcut of the fight manager: dead at once, crown already down.
	/// </summary>
	public void QuickDeath ()
	{
		StopAllCoroutines();
		livesLeft = 0;
		Die(true);
	}
	
	private void Die (bool quick)
	{
		dead = true;
		fighting = false;
		StopDeflecting();
		SavedGame.SaveBossDefeat(Boss.King);
		KingBossFightManager.manager.SpinnersOff();
		KingBossFightManager.manager.KingDead();
		if (quick)
		{
			anim.Play("Dead");
			CrownOnGround();
		}
		else
		{
			SoundConfig.play(
					audioSources.GetIdle(),
					localSoundConfig.kingDeath,
					SoundPriority.NearbyObject(transform.position));
			// The death clip's CrownOnGround event drops the crown.
			anim.Play("Death");
		}
	}
	
	/// <summary>
	/// Turns to the player; at x equal he turns left.
	/// </summary>
	private void FacePlayer ()
	{
		Vector3 scale = transform.localScale;
		scale.x = Mathf.Abs(scale.x) * (Player.player.transform.position.x <= transform.position.x ? 1 : -1);
		transform.localScale = scale;
	}
	
	private bool FacingLeft ()
	{
		return transform.localScale.x > 0;
	}
	
	/// <summary>
	/// Gives a spawned attack his facing, as the sign of its x scale.
	/// </summary>
	private void GiveFacing (Transform t)
	{
		Vector3 scale = t.localScale;
		scale.x = Mathf.Abs(scale.x) * (FacingLeft() ? 1 : -1);
		t.localScale = scale;
		t.parent = transform.root;
	}
	
	//ANIMATION EVENTS
	public void EnergyAttackSpawn ()
	{
		KingEnergyAttack attack = Instantiate(energyAttackPrefab, energyAttackSpawn.position, energyAttackSpawn.rotation) as KingEnergyAttack;
		attack.stopTarget = FacingLeft() ? arenaLeft : arenaRight;
		GiveFacing(attack.transform);
		energyAttacks.RemoveAll(e => !e);
		energyAttacks.Add(attack);
	}
	
	public void SwordColliderOn ()
	{
		swordKillZone.enabled = true;
	}
	
	public void SwordColliderOff ()
	{
		swordKillZone.enabled = false;
	}
	
	public void SwordHitGround ()
	{
		SoundConfig.play(
				audioSources.GetIdle(),
				localSoundConfig.swordHitGround,
				SoundPriority.NearbyObject(transform.position));
	}
	
	public void MoveDeflectorForward ()
	{
		deflector.localPosition = deflectorRestPosition + deflectorForwardOffset;
	}
	
	public void ResetDeflector ()
	{
		deflector.localPosition = deflectorRestPosition;
	}
	
	public void SpawnBubble ()
	{
		if (bubble)
			bubble.RemoveBubble();
		bubble = Instantiate(bubblePrefab, bubbleOrigin.position, bubbleOrigin.rotation) as KingAntiEscapeBubble;
		bubble.origin = bubbleOrigin;
		bubble.king = this;
		GiveFacing(bubble.transform);
		SoundConfig.play(
				audioSources.GetIdle(),
				localSoundConfig.spawnBubble,
				SoundPriority.NearbyObject(transform.position));
	}
	
	public void BurstBubble ()
	{
		if (bubble)
			bubble.Burst();
		bubble = null;
	}
	
	/// <summary>
	/// The bubble is back at him with the player in it.
	/// </summary>
	public void BubbleSwordSlash ()
	{
		if (fighting && !hurt)
			anim.Play("BubbleSwordSlash");
	}
	
	/// <summary>
	/// The player got out of the bubble in front of him before the slash; he holds the bubble again
	/// while it chases.
	/// </summary>
	public void BubbleSwordAbort ()
	{
		if (fighting && !hurt)
		{
			SwordColliderOff();
			anim.Play("BubbleHold");
		}
	}
	
	public void BubbleSwordSlashDone ()
	{
		SwordColliderOff();
		StartCoroutine(AttackCycle());
	}
	
	public void Shout ()
	{
		SoundConfig.play(
				audioSources.GetIdle(),
				localSoundConfig.kingShout,
				SoundPriority.NearbyObject(transform.position));
	}
	
	public void HurtShout ()
	{
		SoundConfig.play(
				audioSources.GetIdle(),
				localSoundConfig.hitByStaffShout,
				SoundPriority.NearbyObject(transform.position));
	}
	
	public void HurtEffectSound ()
	{
		SoundConfig.play(
				audioSources.GetIdle(),
				localSoundConfig.hitByStaffEffect,
				SoundPriority.NearbyObject(transform.position));
	}
	
	public void RunAttackSoundStart ()
	{
		SoundConfig.play(
				audioSources.GetIdle(),
				localSoundConfig.runAttackLongEffect,
				SoundPriority.NearbyObject(transform.position));
	}
	
	public void CrownOnGround ()
	{
		crown.SetActive(true);
	}
}
