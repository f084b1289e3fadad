/*
 * Plays a clip in the editor from a hidden, unsaved object that destroys itself once the clip
 * stops.
 */
using System;
using UnityEngine;

[Serializable()]
[ExecuteInEditMode()]
public class EditorAudioSource : MonoBehaviour {
	protected bool isActive;
	protected AudioSource localAudio;
	public void Update() {
		// isActive keeps Update from reading localAudio before Play has created it.
		if (isActive && !localAudio.isPlaying)
			DestroyImmediate(gameObject);
	}
	public void Play(AudioClip incClip) {
		gameObject.hideFlags = HideFlags.HideAndDontSave;
		localAudio = gameObject.AddComponent<AudioSource>();
		localAudio.playOnAwake = false;
		localAudio.clip = incClip;
		localAudio.Play();
		isActive = true;
	}
}
