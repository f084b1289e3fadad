/*
 * Plays impact sounds on collisions, chosen by relative speed, and a break sound when a joint
 * breaks.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(AudioSourcePool))]
public class FlowerBoxPlatform : MonoBehaviour {
	private FlowerBoxPlatformSounds localSoundConfig;
	private AudioSourcePool audioSources;

	public void Awake() {
		localSoundConfig = SoundConfig.config.flowerBoxPlatform;
		audioSources = GetComponent<AudioSourcePool>();
	}

	/// <summary>
	/// Collisions are ignored while the pool is busy or when they are slower than noSpeed. Faster
	/// ones pick a sound by speed tier: a speed from noSpeed up to lowSpeed plays impactLowSound,
	/// below mediumSpeed plays impactMediumSound, and anything faster plays impactHighSound.
	/// </summary>
	public void OnCollisionEnter(Collision collision) {
		if (!audioSources.Busy()) {
			if (collision.relativeVelocity.magnitude >= SoundConfig.config.globalConfig.box.noSpeed) {
				if (collision.relativeVelocity.magnitude < SoundConfig.config.globalConfig.box.lowSpeed)
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.impact, SoundConfig.config.globalConfig.box.impactLowSound, SoundPriority.Impact(transform.position));
				else if (collision.relativeVelocity.magnitude < SoundConfig.config.globalConfig.box.mediumSpeed)
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.impact, SoundConfig.config.globalConfig.box.impactMediumSound, SoundPriority.Impact(transform.position));
				else
					SoundConfig.play(audioSources.GetIdle(), localSoundConfig.impact, SoundConfig.config.globalConfig.box.impactHighSound, SoundPriority.Impact(transform.position));
			}
		}
	}

	public void OnJointBreak() {
		// Unlike impacts, this plays without checking whether the pool is busy.
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.break_loose, SoundPriority.Default);
	}
}
