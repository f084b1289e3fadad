/*
 * Shows a texture anchored to the top-right corner of the screen and fades it in or out on
 * request. Awake picks the platform texture, hides it at alpha zero, and remembers the inspector
 * alpha as the fade target. Every frame, Update re-anchors the texture and, if FadeInn or FadeOut
 * has set a flag, steps the alpha toward that target.
 */
using System;
using UnityEngine;


[Serializable]
public class PopupElement : MonoBehaviour
{

	//Serialized
	public float rightMargin;

	public float topMargin;

	public float scale = 0.2f;

	public float extraScale = 1f;

	public PlatformCorrectTexture platTexture;
	
	
	//COnstants
	private readonly float fadeSpeed = 0.5f;

	/// <summary>
	/// Awake replaces this with the texture's starting alpha, which becomes the ceiling for fading
	/// in.
	/// </summary>
	private float maxAlpha = 1f;

	//Non serialized

	//Current control
	private float currentAlpha;

	private Color currentColor;

	//States
	private bool fadeInn;

	private bool fadeOut;

	//Components
	private GUITexture texture;
	private float textureAspect;

	public void Awake()
	{
		this.fadeInn = false;
		this.fadeOut = false;
		this.UpdateScale();
		this.texture = (GUITexture)base.GetComponent("GUITexture");
		this.texture.texture = this.platTexture.GetPlatformTexture();
		
        if (this.texture.texture)
        {
            // Width over height, used by UpdateScale so the texture keeps its proportions; it
            // stays zero when there is no texture.
            this.textureAspect = (float)this.texture.texture.width / (float)this.texture.texture.height;
        }
		
		this.currentColor = this.texture.color;
		this.maxAlpha = this.currentColor.a;
		this.texture.color = new Color(this.texture.color.r, this.texture.color.g, this.texture.color.b, 0f);
	}

	public void Update()
	{
		this.UpdateScale();
		// FadeOut is checked first, so it would win if both flags were set; each public fade call
		// clears the other flag.
		if (this.fadeOut)
		{
			// At 0.5 per second, a full fade from alpha 1 takes two seconds.
			this.currentAlpha -= this.fadeSpeed * Time.deltaTime;
			this.texture.color = new Color(this.texture.color.r, this.texture.color.g, this.texture.color.b, this.currentAlpha);
			if (this.currentAlpha <= 0.0001f)
			{
				this.fadeOut = false;
			}
		}
		else if (this.fadeInn)
		{
			this.currentAlpha += this.fadeSpeed * Time.deltaTime;
			this.texture.color = new Color(this.texture.color.r, this.texture.color.g, this.texture.color.b, this.currentAlpha);
			if (this.currentAlpha >= this.maxAlpha)
			{
				this.fadeInn = false;
			}
		}
	}

	public void SetTexture(Texture2D t)
	{
		this.texture.texture = t;
		this.textureAspect = (float)this.texture.texture.width / (float)this.texture.texture.height;
	}

	public void UpdateScale()
	{
		// Widths are divided by the camera aspect so the texture keeps its proportions. With scale
		// 0.2, textureAspect 2, camera aspect 1.6 and zero margins, the width is 0.25 and x is
		// 0.875, which puts the right edge at 1. extraScale is not part of the position, so it
		// grows the texture about the same center.
		this.transform.localPosition = new Vector3(1f - (this.scale * this.textureAspect / 2f + this.rightMargin) / Camera.main.aspect, 1f - (this.scale / 2f + this.topMargin));
		this.transform.localScale = this.extraScale * new Vector3(this.scale * this.textureAspect / Camera.main.aspect, this.scale);
	}

	public void FadeOut()
	{
		this.fadeInn = false;
		this.fadeOut = true;
	}

	public void FadeInn()
	{
		this.fadeInn = true;
		this.fadeOut = false;
	}
}
