/*
 * Fades the renderer's material alpha, on either its main color or its "_TintColor" property
 * depending on mode. FadeOut and FadeInn set a direction flag. Update then moves alpha by
 * fadeSpeed per second until it reaches about zero or maxAlpha, destroying the GameObject at the
 * end if asked to. At fadeSpeed 0.5, a full fade from 1 takes about 2 s.
 */
using System;
using UnityEngine;

[Serializable]
public class Fade : MonoBehaviour
{
	public FadeMode mode;
	public float fadeSpeed;
	public bool maxAlphaIsCurrentAlpha;
	public bool startAsZeroAlpha;
	private bool fadeOut;
	private bool fadeInn;
	private bool destroyAfterFadeInn;
	private bool destroyAfterFadeOut;
	private float maxAlpha;
	private Color currentColor;
	private float currentAlpha;

	public Fade()
	{
		mode = FadeMode.MainColor;
		fadeSpeed = 0.5f;
		maxAlphaIsCurrentAlpha = true;
		maxAlpha = 1f;
	}

	public void Start()
	{
		// Awake has already captured the authored color and maxAlpha, so zeroing the alpha here
		// doesn't lower the fade-in target.
		if (startAsZeroAlpha)
		{
			if (mode == FadeMode.MainColor)
			{
				Color c = renderer.material.color;
				c.a = 0;
				renderer.material.color = c;
			}
			else
			{
				renderer.material.SetColor("_TintColor", new Color(currentColor.r, currentColor.g, currentColor.b, 0));
			}
		}
	}

	public virtual void Awake()
	{
		fadeOut = false;
		fadeInn = false;
		if (mode == FadeMode.MainColor)
		{
			currentColor = renderer.material.color;
		}
		else
		{
			currentColor = renderer.material.GetColor("_TintColor");
		}
		if (maxAlphaIsCurrentAlpha)
		{
			maxAlpha = currentColor.a;
		}
	}

	public void Update()
	{
		if (fadeOut)
		{
			currentAlpha -= fadeSpeed * Time.deltaTime;
			if (mode == FadeMode.MainColor)
			{
				Color c = renderer.material.color;
				c.a = currentAlpha;
				renderer.material.color = c;
			}
			else
			{
				renderer.material.SetColor("_TintColor", new Color(currentColor.r, currentColor.g, currentColor.b, currentAlpha));
			}
			if (!(currentAlpha > 0.0001))
			{
				fadeOut = false;
				if (destroyAfterFadeOut)
				{
					UnityEngine.Object.Destroy(gameObject);
				}
			}
		}
		else if (fadeInn)
		{
			currentAlpha += fadeSpeed * Time.deltaTime;
			if (mode == FadeMode.MainColor)
			{
				Color c = renderer.material.color;
				c.a = currentAlpha;
				renderer.material.color = c;
			}
			else
			{
				renderer.material.SetColor("_TintColor", new Color(currentColor.r, currentColor.g, currentColor.b, currentAlpha));
			}
			if (!(currentAlpha < maxAlpha))
			{
				fadeInn = false;
				if (destroyAfterFadeInn)
				{
					UnityEngine.Object.Destroy(gameObject);
				}
			}
		}
	}

	public void FadeOut()
	{
		// The fade goes down from the alpha the material shows now.
		currentAlpha = (mode == FadeMode.MainColor) ? renderer.material.color.a : renderer.material.GetColor("_TintColor").a;
		fadeOut = true;
		fadeInn = false;
	}

	public void FadeOutAndDestroy()
	{
		// The destroy flags are never cleared, so a later fade in the same direction also ends by
		// destroying the object.
		destroyAfterFadeOut = true;
		FadeOut();
	}

	public void FadeInn()
	{
		FadeInn(fadeSpeed);
	}

	public void FadeInn(float speed)
	{
		fadeSpeed = speed;
		// Fading in continues from the last stored currentAlpha (0 before any fade), not from the
		// material's present alpha, unlike FadeOut.
		fadeInn = true;
		fadeOut = false;
	}

	public void FadeInnAndDestroy()
	{
		destroyAfterFadeInn = true;
		FadeInn();
	}
}
