/*
 * Runs a crusher worked by a push button: every sixth press plays the compactor sound, the crush
 * animation and four cog animations. FinishedCrush opens it and turns on the ball, kill zone and
 * electricity. OnSceneEnter puts everything back closed and off.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class VWCrusher : SceneBehaviour, IPBListener
{
	public GameObject vwBall;
	public GameObject killZone;
	public GameObject electricityOne;
	public GameObject electricityTwo;
	public Animation metalDoor;
	public Animation cogOne;
	public Animation cogTwo;
	public Animation cogThree;
	public Animation cogFour;
	
	private int vwCount = 0;
	
	ObjectSounds localSoundConfig;
	AudioSourcePool audioSources;
	AudioSource audioSource;
	
	public void Awake()
	{
		localSoundConfig = SoundConfig.config.other;
		audioSources = GetComponent<AudioSourcePool>();
		// Kept for the compactor so OnSceneExit can stop that sound.
		audioSource = audioSources.GetUnshared();
	}
	
	
	public override void  OnSceneEnter()
	{
		animation.Play("closed");
		vwBall.SetActive(false);
		killZone.SetActive(false);
		electricityOne.SetActive(false);
		electricityTwo.SetActive(false);
		//reset the metal door to closed
		metalDoor.Play();
		// Rewind moves the started clip to time zero before Stop halts it.
		metalDoor.Rewind();
		metalDoor.Stop();
	}
	
	public override void OnSceneExit()
	{
		audioSource.Stop();
	}
	
	public void  FinishedCrush()
	{
		animation.Play("open");
		vwBall.SetActive(true);
		killZone.SetActive(true);
		electricityOne.SetActive(true);
		electricityTwo.SetActive(true);
		metalDoor.Play();
	}
	
	public override void  OnPushButton()
	{
		vwCount ++;
		// The count passes 5 on the sixth press. Presses one to five only count, and the count
		// then returns to zero.
		if(vwCount > 5 )
		{
			SoundConfig.play(audioSource, localSoundConfig.compactor, SoundPriority.Default);
			animation.Play("crush");
			cogOne.animation.Play("CogAnimation2");
			cogTwo.animation.Play("Cog3Animation");
			cogThree.animation.Play("Cog4Animation");
			cogFour.animation.Play("CogAnimation");
			vwCount = 0;
		}
	}
}
