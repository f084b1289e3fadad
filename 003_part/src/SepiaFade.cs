/*
 * Ramps a SepiaToneEffect's effectAmount down to about zero or up to maxSepia at fadeSpeed per
 * second, starting from the amount it held at Awake. At 0.5, a fade from 0 to 1 takes about 2 s.
 */
using System;
using UnityEngine;

[Serializable]
public class SepiaFade : MonoBehaviour
{
	public float fadeSpeed;
	public float maxSepia;
	private bool fadeOut;
	private bool fadeInn;
	private float currentSepia;
	public SepiaToneEffect target;

	public SepiaFade()
	{
		fadeSpeed = 0.5f;
		maxSepia = 1f;
	}

	public void Start()
	{
	}

	public virtual void Awake()
	{
		fadeOut = false;
		fadeInn = false;
		// target must be assigned before Awake, or this line throws.
		currentSepia = target.effectAmount;
	}

	public void Update()
	{
		if (fadeOut)
		{
			currentSepia -= fadeSpeed * Time.deltaTime;
			target.effectAmount = currentSepia;
			if (!(currentSepia > 0.0001))
			{
				fadeOut = false;
			}
		}
		else if (fadeInn)
		{
			currentSepia += fadeSpeed * Time.deltaTime;
			target.effectAmount = currentSepia;
			if (!(currentSepia < maxSepia))
			{
				fadeInn = false;
			}
		}
	}

	public void FadeOut()
	{
		fadeOut = true;
		fadeInn = false;
	}

	public void FadeInn()
	{
		FadeInn(fadeSpeed);
	}

	public void FadeInn(float speed)
	{
		fadeSpeed = speed;
		fadeInn = true;
		fadeOut = false;
	}
}
