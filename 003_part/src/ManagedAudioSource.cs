/*
 * Wraps a Unity AudioSource with two status flags that start false.
 */
using System;
using UnityEngine;

[Serializable]
public class ManagedAudioSource
{
	public AudioSource audioSource;
	
	public bool spent;
	
	public bool destroyed;
	
	public ManagedAudioSource(AudioSource s)
    {
        audioSource = s;
    }
}
