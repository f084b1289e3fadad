/*
 * Fades a light between minIntensity and maxIntensity by stepping a 0–1 blend inside a coroutine.
 * TurnOn and TurnOff start Dim by name, first stopping a run in the other direction. The light is
 * switched on as an upward fade begins and switched off once a downward fade reaches zero.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

[Serializable]
public class DimmableLight : MonoBehaviour
{
	[Serializable]
	public enum DimMode
	{
		Up,
		Down,
		None
	}

	public float dimTime;
	public float maxIntensity;
	public float minIntensity;
	private float currentIntensity;
	private DimMode currentDimMode;

	public DimmableLight()
	{
		dimTime = 1f;
		currentDimMode = DimMode.None;
	}

	public void Awake()
	{
		// currentIntensity is still 0 here, so the light is set to minIntensity before it is
		// disabled.
		UpdateLightIntensity();
		light.enabled = false;
	}

	public void Reset()
	{
		maxIntensity = light.intensity;
		minIntensity = 0;
	}

	public void UpdateLightIntensity()
	{
		// Linear blend: with max 2, min 0 and a blend of 0.25, the result is 0.5.
		light.intensity = maxIntensity * currentIntensity + minIntensity * (1f - currentIntensity);
	}

	public IEnumerator Dim(DimMode mode)
	{
		currentDimMode = mode;
		if (currentDimMode == DimMode.Up)
		{
			light.enabled = true;
		}
		float currentDeltaTime = 0.05f;
		// The blend's step per 0.05 s tick: a dimTime of 1 gives 0.05, which is 20 ticks.
		float deltaIntensity = currentDeltaTime / dimTime;
		int count = 1;
		float startIntensity = currentIntensity;
		float startTime = Time.time;
		while (mode == DimMode.Up && currentIntensity < 1f || mode == DimMode.Down && currentIntensity > 0)
		{
			if (mode == DimMode.Up)
			{
				// The fade starts from the blend already reached, so going up from 0.5 with a
				// dimTime of 1 takes 10 ticks.
				currentIntensity = Mathf.Min(startIntensity + count * deltaIntensity, 1f);
			}
			else
			{
				currentIntensity = Mathf.Max(startIntensity - count * deltaIntensity, 0);
			}
			UpdateLightIntensity();
			// Waits until the next point on a fixed 0.05 s grid counted from startTime, so a late
			// frame shortens the next wait instead of adding delay.
			yield return new WaitForSeconds(startTime + count * currentDeltaTime - Time.time);
			count++;
		}
		if (currentDimMode == DimMode.Down)
		{
			light.enabled = false;
		}
		currentDimMode = DimMode.None;
		yield break;
	}

	public void TurnOn()
	{
		if (currentDimMode != DimMode.Up)
		{
			if (currentDimMode == DimMode.Down)
			{
				// StopCoroutine with a name only stops coroutines started with that name, which is
				// why Dim is started by string here.
				StopCoroutine("Dim");
			}
			if (gameObject.activeSelf)
			{
				StartCoroutine("Dim", DimMode.Up);
			}
		}
	}

	public void TurnOff()
	{
		if (currentDimMode != DimMode.Down)
		{
			if (currentDimMode == DimMode.Up)
			{
				StopCoroutine("Dim");
			}
			if (gameObject.activeSelf)
			{
				StartCoroutine("Dim", DimMode.Down);
			}
		}
	}
}
