/*
 * Plays layered charge sounds for an object with an Attractor: a one-shot receive sound when a
 * charge arrives, a looping maintain sound while it lasts, and a loose sound when it returns to
 * neutral. Sound sets are registered as groups by index. Attractor callbacks drive the groups
 * marked affectedByAttractor, and manual calls drive the rest. Each loop runs as a coroutine
 * holding a token; once ShutDownLoops disables that token, the loop fades out and hands its pooled
 * source back. FixedUpdate turns magnetic strength into group volume and pitch, which running
 * loops read at every step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Cancel flag for one loop coroutine; group is the index of the group it belongs to.
/// </summary>
[Serializable]
public class ChargeSoundEmitterToken {
	public int group;
	public bool disabled;
}


[Serializable]
[RequireComponent(typeof(Attractor))]
[RequireComponent(typeof(MagneticBuffer))]
public class ChargeSoundEmitter : MonoBehaviour, IAttractorListener {
	/// <summary>
	/// AddChargeSoundTripple only appends, so indices already handed out stay valid for tokens,
	/// loops and ShutDownLoops.
	/// </summary>
	public ChargeMaintainGroup[] groups = new ChargeMaintainGroup[0];
	private Transform localTransform;
	private MagneticBuffer _magneticBuffer;
	public MagneticBuffer magneticBuffer {
		get {
			if (!_magneticBuffer)
				_magneticBuffer = GetComponent<MagneticBuffer>();
			return _magneticBuffer;
		}
	}
	/// <summary>
	/// Interval between loop updates; with a fixed step of 0.02 s this is 0.1 s.
	/// </summary>
	public float chargeSoundDeltaTime {
		get { return Time.fixedDeltaTime * 5; }
	}
	private Attractor attractor;
	private AudioSourcePool audioSources;

	/// <summary>
	/// Tokens of loops still listed; each coroutine keeps its own reference, so it still sees the
	/// flag after ShutDownLoops drops the token here.
	/// </summary>
	private List<ChargeSoundEmitterToken> loopTokens = new List<ChargeSoundEmitterToken>();

	public void Awake() {
		localTransform = transform;
		attractor = GetComponent<Attractor>();
		audioSources = GetComponent<AudioSourcePool>();
	}

	public void Start() {
		// Registers for the charge callbacks that reach ChargeChange through OnChargeChange and
		// OnChargeReset.
		attractor.AddListener(this);
	}

	[Serializable]
	public class LoopingAudioSource {
		public AudioSource audioSource { get; set; }
		public float fromGroup { get; set; }
		public float targetVolume { get; set; }
	}

	/// <summary>
	/// Sources playing a maintain loop, walked by pause, unpause and the distance check in Update.
	/// </summary>
	private List<LoopingAudioSource> playingSources = new List<LoopingAudioSource>();

	/// <summary>
	/// While true, loops play at 1% of their target volume.
	/// </summary>
	private bool playingSourcesMuted;

	/// <summary>
	/// Each loop keeps its token; ShutDownLoops drops the ones it disables from loopTokens.
	/// </summary>
	public ChargeSoundEmitterToken GetLoopToken(int group) {
		ChargeSoundEmitterToken token = new ChargeSoundEmitterToken { group = group };
		loopTokens.Add(token);
		return token;
	}

	public void ActivateGroup(int i) {
		groups[i].active = true;
		// Volume and pitch start at 0, so they are set at once; a loop started before the next
		// FixedUpdate would otherwise play silent.
		AdjustVolumeAndPitch(groups[i]);
	}

	public void DeactivateGroup(int i) {
		groups[i].active = false;
	}

	public void ShutDownLoops(int group) {
		foreach (ChargeSoundEmitterToken token in loopTokens) {
			if (token.group == group)
				token.disabled = true;
		}
		loopTokens.RemoveAll(token => token.disabled);
	}

	public void PauseLoopingSounds() {
		playingSourcesMuted = true;
		MaintainPlayingSources();
	}

	public void UnPauseLoopingSounds() {
		playingSourcesMuted = false;
		MaintainPlayingSources();
	}

	public IEnumerator loopChargeEffect(Charge c, int group) {
		// The token is registered first; if the pool is busy the coroutine exits, and the token
		// stays listed until ShutDownLoops runs for its group.
		ChargeSoundEmitterToken token = GetLoopToken(group);
		if (audioSources.ManagedBusy())
			yield break;
		ManagedAudioSource managedSource = audioSources.GetManagedIdle();
		AudioSource playingSource = managedSource.audioSource;
		playingSourcesMuted = false;
		LoopingAudioSource loopingSource = new LoopingAudioSource { audioSource = playingSource, fromGroup = group };
		playingSources.Add(loopingSource);
		// A set ignoreNextReceive suppresses exactly one receive sound and is cleared here; Loop
		// and ManualChargeChange set it.
		if (groups[group].ignoreNextReceive) {
			groups[group].ignoreNextReceive = false;
		} else {
			SoundConfig.play(audioSources.GetIdle(), groups[group].receive, c, SoundPriority.NearbyObject(localTransform.position));
		}
		// The loop plays only when maintain.positive and maintain.negative both test true;
		// otherwise the source is released straight away.
		if (groups[group].maintain.positive) {
			if (groups[group].maintain.negative) {
				playingSource.loop = true;
				SoundConfig.play(playingSource, groups[group].maintain, c, groups[group].volume, groups[group].pitch, SoundPriority.Loop(localTransform.position));
				loopingSource.targetVolume = groups[group].volume;
				yield return new WaitForSeconds(chargeSoundDeltaTime);
				// Each step re-reads the group volume, so FixedUpdate changes in magnetic strength
				// reach the running loop.
				while (!token.disabled) {
					MaintainPlayingSource(loopingSource, groups[group].volume);
					yield return new WaitForSeconds(chargeSoundDeltaTime);
				}

				float endVolume = groups[group].volume;
				// The volume falls by a factor of 0.6 per step. From volume 1.0 this takes 19
				// steps (0.6^18 ≈ 0.0001016 is the last value above the cutoff), about 1.9 s at
				// 0.1 s per step.
				while (endVolume > 0.0001f) {
					MaintainPlayingSource(loopingSource, endVolume);
					yield return new WaitForSeconds(chargeSoundDeltaTime);
					endVolume *= 0.6f;
				}

				playingSource.loop = false;
				playingSource.Stop();
			}
		}
		playingSources.Remove(loopingSource);
		// After one frame the source is re-enabled, because Update may have disabled it for
		// distance, and is then marked spent for the pool.
		yield return null;
		managedSource.audioSource.enabled = true;
		managedSource.spent = true;
	}

	private void MaintainPlayingSources() {
		foreach (LoopingAudioSource s in playingSources)
			MaintainPlayingSource(s, s.targetVolume);
	}

	private void MaintainPlayingSource(LoopingAudioSource ls, float volume) {
		// Storing the unmuted volume lets UnPauseLoopingSounds restore it; only the applied volume
		// is scaled down.
		ls.targetVolume = volume;
		if (playingSourcesMuted)
			volume *= 0.01f;
		SoundConfig.set_pitch_and_volume(ls.audioSource, groups[(int)ls.fromGroup].maintain, volume, groups[(int)ls.fromGroup].pitch, SoundPriority.Loop(localTransform.position));
	}

	public void OnChargeChange(Charge old_c, Charge new_c) {
		ChargeChange(old_c, new_c, true);
	}

	public void ManualChargeChange(Charge old_c, Charge new_c) {
		// Receive sounds play only when the old charge was neutral; a switch between charges sets
		// ignoreNextReceive on the groups not driven by the attractor.
		ManualChargeChange(old_c, new_c, old_c == Charge.Neutral);
	}

	public void ManualChargeChange(Charge old_c, Charge new_c, bool playReceiveSound) {
		if (!playReceiveSound) {
			foreach (ChargeMaintainGroup group in groups) {
				if (!group.affectedByAttractor)
					group.ignoreNextReceive = true;
			}
		}
		ChargeChange(old_c, new_c, false);
	}

	/// <summary>
	/// affectedAttractors picks which groups to touch: attractor callbacks pass true and manual
	/// changes pass false. Going neutral stops the loops of each chosen group and plays its loose
	/// sound with the old charge if the group is active; any other charge restarts the loop with
	/// the new charge.
	/// </summary>
	private void ChargeChange(Charge old_c, Charge new_c, bool affectedAttractors) {
		if (new_c == Charge.Neutral) {
			for (int index = 0; index < groups.Length; index++) {
				ChargeMaintainGroup group = groups[index];
				if (group.affectedByAttractor == affectedAttractors) {
					ShutDownLoops(index);
					if (group.active)
						SoundConfig.play(audioSources.GetIdle(), group.loose, old_c, SoundPriority.NearbyObject(localTransform.position));
				}
			}
		} else {
			for (int index = 0; index < groups.Length; index++) {
				ChargeMaintainGroup group = groups[index];
				if (group.affectedByAttractor == affectedAttractors) {
					ShutDownLoops(index);
					if (group.active)
						StartCoroutine(loopChargeEffect(new_c, index));
				}
			}
		}
	}

	public void OnChargeableChange(bool chargeable) {
	}

	/// <summary>
	/// Acts on every group regardless of affectedByAttractor and restarts active loops without a
	/// receive sound through Loop.
	/// </summary>
	public void OnChargeReset(Charge c) {
		for (int index = 0; index < groups.Length; index++) {
			ChargeMaintainGroup group = groups[index];
			ShutDownLoops(index);
			if (group.active)
				Loop(c, index);
		}
	}

	public int AddChargeSoundTripple(SoundGroupPolarized receive, SoundGroupPolarized maintain, SoundGroupPolarized loose) {
		return AddChargeSoundTripple(receive, maintain, loose, true);
	}

	/// <summary>
	/// The array grows by one copy and the new group's index is returned; its volume and pitch stay
	/// 0 until AdjustVolumeAndPitch runs.
	/// </summary>
	public int AddChargeSoundTripple(SoundGroupPolarized receive, SoundGroupPolarized maintain, SoundGroupPolarized loose, bool useAttractor) {
		ChargeMaintainGroup group = new ChargeMaintainGroup { receive = receive, maintain = maintain, loose = loose, affectedByAttractor = useAttractor };
		int index = groups.Length;
		ChargeMaintainGroup[] extended = new ChargeMaintainGroup[index + 1];
		Array.Copy(groups, extended, index);
		extended[index] = group;
		groups = extended;
		return index;
	}

	private void Loop(Charge initial, int group) {
		groups[group].ignoreNextReceive = true;
		ShutDownLoops(group);
		// StartCoroutine fails on an object inactive in the hierarchy, so in that case no loop
		// starts.
		if (gameObject.activeInHierarchy)
			StartCoroutine(loopChargeEffect(initial, group));
	}

	public void FixedUpdate() {
		foreach (ChargeMaintainGroup g in groups) {
			if (g.active)
				AdjustVolumeAndPitch(g);
		}
	}

	public void Update() {
		if (!Player.player)
			return;
		if (playingSources.Count == 0)
			return;
		// Loop sources are enabled only within 20 units of the player (squared distance under
		// 400). Only the first source's state is compared, and all are set together when it
		// differs.
		if (playingSources[0].audioSource.enabled != (Player.player.transform.position - localTransform.position).sqrMagnitude < (20 * 20)) {
			foreach (LoopingAudioSource ls in playingSources)
				ls.audioSource.enabled = (Player.player.transform.position - localTransform.position).sqrMagnitude < (20 * 20);
		}
	}

	public void AdjustVolumeAndPitch(ChargeMaintainGroup g) {
		// For attractor groups, volume rises from 0.66 at strength 0 to 0.99 at strength 1 or
		// more. Pitch is 2^(1-2s), so strength 0 gives 2, 0.5 gives 1 and 1 gives 0.5; strength is
		// not clamped for pitch. Other groups play at 1 and 1.
		if (g.affectedByAttractor) {
			g.volume = Mathf.Clamp01(magneticBuffer.Strength()) * 0.33f + 0.66f;
			g.pitch = (float)Math.Pow(2, 1 - magneticBuffer.Strength() * 2);
		} else {
			g.volume = 1;
			g.pitch = 1;
		}
	}
}
