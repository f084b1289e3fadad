/*
 * Awake loads the drill sound config; Start then plays its engine clip looping on an unshared
 * source from this object's AudioSourcePool at default priority.
 */
using System;
using UnityEngine;

[Serializable]
public class EngineSound : MonoBehaviour {
	
	protected DrillSounds localSoundConfig;
	protected Transform localTransform;
	
	public EngineSound () {
	}
	
	public void Awake() {
		localSoundConfig = SoundConfig.config.drill;
		localTransform = transform;
	}
	
	public void Start () {
		var pool = GetComponent<AudioSourcePool>();
		var source = pool.GetUnshared();
		source.loop = true;
		SoundConfig.play(source, localSoundConfig.engine, SoundPriority.Default);
	}
}
