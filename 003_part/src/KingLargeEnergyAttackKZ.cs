/*
 * Controls one kill zone of the large energy attack. TurnOnKillZone plays the burst sound and
 * enables the colliders, TurnOffKillZone disables them, and ChargeSound plays the charge sound.
 * ResetFight only fades out the last recorded burst sound source.
 */
using UnityEngine;

[System.Serializable]
public class KingLargeEnergyAttackKZ : KingBossElement
{
	public Collider[] killZoneColliders;
	
	private KingSounds localSoundConfig;
	private AudioSourcePool audioSources;
	private AudioSource currentSoundSource;
	
	public void Awake () {
		audioSources = GetComponent<AudioSourcePool>();
		localSoundConfig = SoundConfig.config.bosses.king;
	}
	
	public void ChargeSound () {
		SoundConfig.play(
				audioSources.GetIdle(),
				localSoundConfig.kingFireCharge,
				SoundPriority.NearbyObject(transform.position));
	}
	
	public void TurnOnKillZone ()
	{
		// Kept so that ResetFight can fade out this burst sound later.
		currentSoundSource = audioSources.GetIdle();
		SoundConfig.play(
				currentSoundSource,
				localSoundConfig.kingFireMainBurst,
				SoundPriority.NearbyObject(transform.position));
		
		foreach (Collider c in killZoneColliders)
		{
			c.enabled = true;
		}
	}
	
	public void TurnOffKillZone ()
	{
		foreach (Collider c in killZoneColliders)
		{
			c.enabled = false;
		}
	}
	
	/// <summary>
	/// Does nothing if TurnOnKillZone has never run, and it leaves the colliders as they are.
	/// </summary>
	public override void ResetFight (){
		if (currentSoundSource){
			SoundConfig.fade_out(gameObject, currentSoundSource);
		}
	}
}
