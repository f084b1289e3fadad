using UnityEngine;
using System;

/// <summary>
/// The pupil in the boss's eye. While it moves it looks toward the player: from its rest position
/// it heads for the player's offset from the eye, lookDistance units of offset giving the full
/// lookRange, at lookSpeed local units per second times the speed of the moment (normal, half
/// while a beam fires, slower still while falling). Jitter shakes it about where it looks. It eases
/// larger while a beam fires and back after. A hit stops it where it is and twitches it, until
/// its movement resumes.
/// </summary>
[Serializable]
public class OrbPupil : MonoBehaviour {
	public float lookRange = 0.3f;
	public float lookDistance = 12f;
	public float lookSpeed = 1f;
	public float fallingSpeedFactor = 1f / 3.5f;
	public float jitter = 0.01f;
	public float largeScale = 1.5f;
	public float scaleSpeed = 2f;

	private OrbSounds localSoundConfig;
	private AudioSourcePool audioSources;
	private Vector3 restPosition;
	private Vector3 restScale;
	private Vector3 lookPosition;
	private bool moving;
	private bool jittering = true;
	private bool large;
	private float speedFactor = 1f;

	public void Awake() {
		audioSources = GetComponent<AudioSourcePool>();
		localSoundConfig = SoundConfig.config.bosses.orb;
		restPosition = transform.localPosition;
		restScale = transform.localScale;
		lookPosition = restPosition;
	}

	public void Update() {
		if (moving && Player.player) {
			Vector3 offset = (Player.player.transform.position - transform.parent.position) / lookDistance;
			offset.z = 0;
			Vector3 target = restPosition + Vector3.ClampMagnitude(offset, 1f) * lookRange;
			lookPosition = Vector3.MoveTowards(lookPosition, target, lookSpeed * speedFactor * Time.deltaTime);
		}

		Vector3 shake = Vector3.zero;
		if (jittering)
			shake = new Vector3(UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f, 0) * 2 * jitter;
		transform.localPosition = lookPosition + shake;

		transform.localScale = Vector3.MoveTowards(transform.localScale, restScale * (large ? largeScale : 1f), scaleSpeed * Time.deltaTime);
	}

	public void StartMovement() {
		moving = true;
	}

	public void ResumeMovement() {
		moving = true;
	}

	public void WasHit() {
		moving = false;
		large = false;
		SoundConfig.play(audioSources.GetIdle(), localSoundConfig.eyeTwitch);
	}

	public void PauseJitter() {
		jittering = false;
	}

	public void ResumeJitter() {
		jittering = true;
	}

	public void MakePupilLarger() {
		large = true;
	}

	public void MakePupilSmaller() {
		large = false;
	}

	public void LookAtMovementNormalSpeed() {
		speedFactor = 1f;
	}

	public void LookAtMovementHalfSpeed() {
		speedFactor = 0.5f;
	}

	public void LookAtMovementFalling() {
		speedFactor = fallingSpeedFactor;
	}

	public void ResetPupilPosition() {
		lookPosition = restPosition;
		transform.localPosition = restPosition;
	}

	/// <summary>
	/// Still, centred, its own size and speed again.
	/// </summary>
	public void Reset() {
		moving = false;
		jittering = true;
		large = false;
		speedFactor = 1f;
		ResetPupilPosition();
		transform.localScale = restScale;
	}
}
