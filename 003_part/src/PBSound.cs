/*
 * Plays a sound chosen by name through reflection. Awake reads the register field from
 * SoundConfig.config, then the named sound field inside that register, then looks up the play
 * overload that takes that sound's type. OnPushButton invokes that method on an idle AudioSource
 * from the pool.
 */
using System;
using System.Reflection;
using UnityEngine;
using System.Text;

[Serializable]
[RequireComponent(typeof(AudioSourcePool))]
public class PBSound : MonoBehaviour, IPBListener
{
	private AudioSourcePool audioSources;
	public string register;
	public string soundName;
	private object registerValue;
	private FieldInfo soundFInfo;
	private MethodInfo playSoundMInfo;
	private bool disabled;
	
	public void Awake() 
	{
		audioSources = GetComponent<AudioSourcePool>();
		// When no register is set, disabled stays false, but playSoundMInfo stays null, so pushes
		// still play nothing.
		if (!string.IsNullOrEmpty(register)) {
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
			FieldInfo registerField = typeof(SoundConfig).GetField(register, flags);
			if (registerField != null)
				registerValue = registerField.GetValue(SoundConfig.config);
			object sound = null;
			if (registerValue != null) {
				soundFInfo = registerValue.GetType().GetField(soundName, flags);
				if (soundFInfo != null)
					sound = soundFInfo.GetValue(registerValue);
			}
			if (sound != null)
				playSoundMInfo = typeof(SoundConfig).GetMethod("play", new Type[]{typeof(AudioSource), sound.GetType(), typeof(int) });
			if (playSoundMInfo == null) {
				Debug.Log(new StringBuilder("Sound is not available: '").Append(register).Append("/").Append(soundName).Append("'").ToString(), this);
				disabled = true;
			}
		} else {
			Debug.LogWarning("PBSound does not have a register configured.", this);
		}
	}
	
	public void OnPushButton() 
	{
		if (playSoundMInfo != null && !disabled) {
			// The sound is read from its field again on every push, so the value that plays is the
			// one the register holds at push time.
			playSoundMInfo.Invoke(SoundConfig.config, new object[] { audioSources.GetIdle(), soundFInfo.GetValue(registerValue), SoundPriority.Default});
		}
	}
}
