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
		// The stored source is the one faded out on reset, while the burst sound is played on a
		// further idle source.
		currentSoundSource = audioSources.GetIdle();
		SoundConfig.play(
				audioSources.GetIdle(),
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
	
	public override void ResetFight (){
		if (currentSoundSource){
			SoundConfig.fade_out(gameObject, currentSoundSource);
		}
	}
}
