using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The caged bird boss. Before the fight it pecks at its cage; StartPharadeus starts the fight:
/// it wakes, then goes round its attacks (lay egg, lightning strike, crash landing, beam), each a
/// clip on its main body whose events PharadeusMainBodyScriptLink forwards here, with the wings
/// playing along. While its heart glows, a charged hit on the heart costs it a life and pains it;
/// with no lives left it dies, the defeat is saved and the gates open. A saved defeat shows it
/// dead from the start.
/// </summary>
[Serializable]
public class Pharadeus : SceneBehaviour
{
	[NonSerialized]
	public static Pharadeus boss;
	
	public int lives = 3;
	[HideInInspector]
	public int livesLeft = 3;
	public float pauseBetweenAttacks = 1.5f;
	public Animation mainBody;
	public PharadeusWingController wings;
	public PharadeusPingPongFade[] heartGlow;
	public PharadeusEgg eggPrefab;
	public Transform eggSpawn;
	/// <summary>
	/// The strike with its kill zone, on for lightningTime from the Lightning event.
	/// </summary>
	public GameObject lightning;
	public float lightningTime = 0.5f;
	public GameObject beamPrefab;
	public Transform beamSpawn;
	public Animation bottomHatch;
	public PharadeusShockWave shockWavePrefab;
	public Transform footPoint;
	/// <summary>
	/// The gates PharadeusCloseLid closes; the defeat opens them.
	/// </summary>
	public Animation entryGate;
	public Animation exitGate;
	public AmbienceTrigger bossStartAmbience;
	public AmbienceTrigger bossEndAmbience;
	
	FaradeusSounds localSoundConfig;
	AudioSourcePool audioSources;
	List<GameObject> spawned = new List<GameObject>();
	int nextAttack;
	bool fighting;
	bool vulnerable;
	bool dead;
	
	public override void Awake()
	{
		boss = this;
		audioSources = GetComponent<AudioSourcePool>();
		localSoundConfig = SoundConfig.config.bosses.faradeus;
	}
	
	public override void OnSceneInit()
	{
		Reset();
	}
	
	public override void OnSceneExit()
	{
		Reset();
	}
	
	/// <summary>
	/// Back to the caged bird, or to the dead one once the save records the defeat.
	/// </summary>
	public void Reset()
	{
		StopAllCoroutines();
		livesLeft = lives;
		nextAttack = 0;
		fighting = false;
		lightning.SetActive(false);
		SetHeart(false);
		wings.ResetAllClaws();
		foreach (GameObject g in spawned)
			if (g) Destroy(g);
		spawned.Clear();
		SavedGame.Load(delegate(SavedGameState s) {
			dead = (s.defeatedBosses & Boss.Faradeus) != 0;
		});
		if (dead)
		{
			wings.WingsPostDeathPosition();
			mainBody.Play("PostDeath");
		}
		else
		{
			wings.WingsPreAwakePosition();
			mainBody.Play("PreAwake");
		}
	}
	
	public void StartBossFight()
	{
		if (dead || fighting)
			return;
		fighting = true;
		if (bossStartAmbience)
			bossStartAmbience.Trig();
		StartCoroutine(Fight());
	}
	
	public IEnumerator Fight()
	{
		wings.WingsAwake();
		yield return Play("Awake");
		SetHeart(true);
		yield return StartCoroutine(Attacks());
	}
	
	/// <summary>
	/// One attack after another, a pause before each, until a hit on the heart breaks it off.
	/// </summary>
	public IEnumerator Attacks()
	{
		while (true)
		{
			mainBody.Play("Idle");
			yield return new WaitForSeconds(pauseBetweenAttacks);
			int attack = nextAttack;
			nextAttack = (nextAttack + 1) % 4;
			if (attack == 0)
			{
				wings.WingsLayEgg();
				yield return Play("Layegg");
			}
			else if (attack == 1)
			{
				wings.WingsLightningstrike();
				yield return Play("Lightningstrike");
			}
			else if (attack == 2)
			{
				SoundConfig.play(audioSources.GetIdle(), localSoundConfig.flyDownSound, SoundPriority.Default);
				wings.WingsCrashland();
				yield return Play("Attack_Crashland");
			}
			else
			{
				yield return Play("Beam");
			}
		}
	}
	
	WaitForSeconds Play(string clip)
	{
		mainBody.Play(clip);
		return new WaitForSeconds(mainBody[clip].length);
	}
	
	/// <summary>
	/// The glow shows the heart can be hit.
	/// </summary>
	void SetHeart(bool on)
	{
		vulnerable = on;
		foreach (PharadeusPingPongFade glow in heartGlow)
			glow.fading = on;
		if (on)
			SoundConfig.play(audioSources.GetIdle(), localSoundConfig.heartChargeSound, SoundPriority.Default);
	}
	
	/// <summary>
	/// A hit without charge does nothing, nor does one while the heart is dark.
	/// </summary>
	public void HeartHit(Charge charge)
	{
		if (!fighting || !vulnerable || charge == Charge.Neutral)
			return;
		StopAllCoroutines();
		SetHeart(false);
		lightning.SetActive(false);
		wings.ResetAllClaws();
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.heartHitSound, SoundPriority.Default);
		livesLeft--;
		if (livesLeft <= 0)
			StartCoroutine(Die());
		else
			StartCoroutine(Pain());
	}
	
	/// <summary>
	/// The pain clip holds the PainedHowl event.
	/// </summary>
	public IEnumerator Pain()
	{
		wings.WingsIdle();
		yield return Play("Pain");
		SetHeart(true);
		yield return StartCoroutine(Attacks());
	}
	
	public IEnumerator Die()
	{
		fighting = false;
		dead = true;
		SavedGame.SaveBossDefeat(Boss.Faradeus);
		wings.WingsDeath();
		yield return Play("Death");
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.finalHitGround, SoundPriority.Default);
		wings.WingsPostDeathPosition();
		mainBody.Play("PostDeath");
		entryGate.Play("PharadeusEntryOpen");
		exitGate.Play("PharadeusExitGateOpen");
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.barriersOpen, SoundPriority.Default);
		if (bossEndAmbience)
			bossEndAmbience.Trig();
	}
	
	/// <summary>
	/// Spawned things go under the scene's root, so they leave with the scene.
	/// </summary>
	GameObject Spawn(GameObject prefab, Transform at)
	{
		GameObject g = Instantiate(prefab, at.position, at.rotation) as GameObject;
		g.transform.parent = transform.root;
		spawned.RemoveAll(x => !x);
		spawned.Add(g);
		return g;
	}
	
	//ANIMATION EVENTS
	public void EggBomb()
	{
		Spawn(eggPrefab.gameObject, eggSpawn);
	}
	
	public void EggLaySound()
	{
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.eggLaySound, SoundPriority.Default);
	}
	
	public void FireLightning()
	{
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.lightningSound, SoundPriority.Default);
		StartCoroutine(Lightning());
	}
	
	public IEnumerator Lightning()
	{
		lightning.SetActive(true);
		yield return new WaitForSeconds(lightningTime);
		lightning.SetActive(false);
	}
	
	public void SpawnBeam()
	{
		Spawn(beamPrefab, beamSpawn);
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.beamTravelSound, SoundPriority.Default);
	}
	
	public void SpawnBeamSound()
	{
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.beamSound, SoundPriority.Default);
	}
	
	public void OpenBottomHatch()
	{
		bottomHatch.Play();
	}
	
	public void PeckCage()
	{
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.peckCageSound, SoundPriority.Default);
	}
	
	public void FootStomp()
	{
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.hitGroundSound, SoundPriority.Default);
		Spawn(shockWavePrefab.gameObject, footPoint);
	}
	
	public void PainedHowl()
	{
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.painAfterLightningSound, SoundPriority.Default);
	}
	
	public void StartScream()
	{
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.startScreamSound, SoundPriority.Default);
	}
	
	public void ClawSound()
	{
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.clawSound, SoundPriority.Default);
	}
	
	public void StartClankSound()
	{
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.startClankSound, SoundPriority.Default);
	}
}
