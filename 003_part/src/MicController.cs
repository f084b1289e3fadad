/*
 * Keeps a single audio listener object that follows the player's mic tracking position in x and y
 * while keeping its own z. It also sets global volume and toggles a reverb filter. The static mic
 * property creates the object on first use. Awake finds the player, disables reverb and applies
 * fixed reverb values, and LateUpdate repositions the listener every frame.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof (AudioListener))]
[RequireComponent (typeof (AudioReverbFilter))]
public class MicController : MonoBehaviour {
	[System.NonSerialized]
	private static MicController _mic;
	public static MicController mic {
		// Builds a new "[Mic]" object whenever none exists or the old one was destroyed, since
		// Unity's bool test is false for destroyed objects.
		get {
			if (!_mic) {
				GameObject micObject = new GameObject("[Mic]");
				micObject.AddComponent<AudioListener>();
				micObject.AddComponent<AudioReverbFilter>();
				_mic = micObject.AddComponent<MicController>();
			}
			
			return _mic;
		}
	}

	public Player player;
	
	private Transform localTransform;
	private AudioListener listener;
	private AudioReverbFilter reverbFilter;
	
	public void Awake () {
		localTransform = transform;
		listener = GetComponent<AudioListener>();
		player = Player.player;

		reverbFilter = GetComponent<AudioReverbFilter>();
		reverbFilter.enabled = false;
		this.ApplyReverbSettings();
		this.UpdatePos();
	}
	
	public void LateUpdate() {
		this.UpdatePos();
	}
	
	public void UpdatePos () {
		// If the player is missing, it retries Player.player and leaves the position unchanged
		// this frame.
		if (player) {
			Vector3 listenPosition = player.MicTrackingPosition();
			this.localTransform.position = new Vector3 (
				listenPosition.x,
				this.localTransform.position.y,
				this.localTransform.position.z
			);
			this.localTransform.position = new Vector3 (
				this.localTransform.position.x,
				listenPosition.y,
				this.localTransform.position.z
			);
		} else {
			this.player = Player.player;
		}
	}
	
	public void SetVolume (float volume) {
		// AudioListener.volume is static, so this sets the volume for all audio.
		AudioListener.volume = volume;
	}
	public void ReverbAll () {
		reverbFilter.enabled = true;
	}
	
	public void StopAllReverb () {
		reverbFilter.enabled = false;
	}
	
	public void ApplyReverbSettings ()
	{
		// The User preset lets the explicit values below take effect.
		reverbFilter.reverbPreset = AudioReverbPreset.User;
		reverbFilter.dryLevel = -641f;
		reverbFilter.room = -1000f;
		reverbFilter.roomHF = -1983f;
		reverbFilter.roomLF = -1154f;
		reverbFilter.decayTime = 0.77f;
		reverbFilter.decayHFRatio = 0.327f;
		reverbFilter.reflectionsLevel = -464f;
		reverbFilter.reflectionsDelay = 0f;
		reverbFilter.reverbLevel = 564f;
		reverbFilter.reverbDelay = 0.0632f;
		reverbFilter.hfReference = 1833f;
		reverbFilter.lFReference = 196f;
		reverbFilter.diffusion = 83.4f;
		reverbFilter.density = 63.7f;
	}
}
