/*
 * Base for hazards that kill components of configured types. Awake turns the triggingTypes names
 * into types. Kill asks an IVulnerable to die, or destroys the object of any other component. Only
 * on a confirmed death does it play the zap or fire sound from GetAudioSource and start each
 * listener's OnKill coroutine on that listener. Subclasses detect the contacts and may override
 * GetAudioSource.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[System.Serializable]
public partial class Lethal : MonoBehaviour {	
	protected ObjectSounds localSoundConfig;
	
	protected AudioSourcePool _audioSources;
	public AudioSourcePool audioSources {
		get {
			// Fetches the pool lazily and adds one when the object has none, so callers always get
			// a pool.
			if(!_audioSources) _audioSources = GetComponent<AudioSourcePool>();
			if(!_audioSources) {
				gameObject.AddComponent<AudioSourcePool>();
				_audioSources = GetComponent<AudioSourcePool>();
			}
			return _audioSources;
		}
	}

	// members
	public List<LethalListener> listeners = new List<LethalListener>();
	public List<string> triggingTypes = new List<string>();
	public LethalSound sound;
	public bool usesAudioSources = true;	
	protected System.Type[] _triggingTypes;
	public CauseOfDeath customCauseOfDeath = CauseOfDeath.KillZone;
		
	public virtual void Awake() {
		localSoundConfig = SoundConfig.config.other;
		// populate _triggingTypes
		_triggingTypes = (System.Type[])Boo.Lang.Builtins.array(typeof(System.Type), new TriggingTypesGenerator(this));
	}
		
	// member methods	
	public void Kill(Component component) {		
		bool isDead;
		// The result of Die decides whether the kill counts; a false result skips the sound and
		// the listeners.
		if(component is IVulnerable) isDead = (component as IVulnerable).Die(customCauseOfDeath);
		else {
			UnityEngine.Object.Destroy(component.gameObject);
			isDead = true;
		}
		if(isDead) {
			if(usesAudioSources) {
				if(sound == LethalSound.Electricity) {
					SoundConfig.play(GetAudioSource(), localSoundConfig.trapLaserZap, SoundPriority.PlayerPriority);
				} else if(sound == LethalSound.Fire) {
					SoundConfig.play(GetAudioSource(), localSoundConfig.fireKill, SoundPriority.PlayerPriority);
				}
			}
			// Each coroutine runs on its own listener, so it belongs to that listener rather than
			// to this object.
			foreach(LethalListener listener in listeners) listener.StartCoroutine(listener.OnKill(component.gameObject));
		}
	}
	
	public virtual AudioSource GetAudioSource() {
		return audioSources.GetIdle();
	}
	
	#region subclasses
	[System.Serializable]
	internal sealed partial class TriggingTypesGenerator : Boo.Lang.GenericGenerator<System.Type> {
		internal Lethal lethal;
		
		public TriggingTypesGenerator(Lethal lethal) {
			this.lethal = lethal;
		}
		
		public override IEnumerator<System.Type> GetEnumerator() {
			return new Enumerator(lethal);
		}
		
		// Yields the type named by each of triggingTypes, looked up as it is reached.
		internal sealed class Enumerator : IEnumerator<System.Type> {
			private IEnumerator<string> names;
			private System.Type current;
			
			public Enumerator(Lethal lethal) {
				names = lethal.triggingTypes.GetEnumerator();
			}
			
			public System.Type Current { get { return current; } }
			object IEnumerator.Current { get { return current; } }
			
			public bool MoveNext() {
				if(!names.MoveNext()) return false;
				// Type.GetType returns null for a name it cannot find, so such a name yields a
				// null entry.
				current = System.Type.GetType(names.Current);
				return true;
			}
			
			public void Reset() { names.Reset(); }
			public void Dispose() { names.Dispose(); }
		}
	}
	#endregion
		
}
