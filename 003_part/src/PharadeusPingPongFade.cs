/*
 * Pulses a material's alpha between lowerLimit and upperLimit at fadeSpeed per second while fading
 * is set. It reads and writes either the _TintColor shader property or the material's main color.
 */
using System;
using UnityEngine;

[Serializable]
public class PharadeusPingPongFade : MonoBehaviour
{
	
	public PharadeusPingPongFade()
	{
		startOn = true;
		fadeSpeed = 2.00f;
		upperLimit = 1.00f;
		fading = true;
	}
	
	public void  Awake()
	{
		this.fading = startOn;
		// Reading .material gives this renderer its own material instance, so the pulse does not
		// change other objects sharing the asset.
		if( skinnedMeshRendererMode )
			mat = GetComponent<SkinnedMeshRenderer>().material;
		else
			mat = this.renderer.material;
	}
	
	public void  Update()
	{
		if( this.fading )
		{
			if( this.up )
			{
				if( tintColorMode )
				{
					this.col = mat.GetColor("_TintColor");
					this.col.a += Time.deltaTime * fadeSpeed;
					mat.SetColor("_TintColor",col);
					// The flip happens only after the limit is passed, so alpha may overshoot by
					// one frame's step; with fadeSpeed 2 a full swing from 0 to 1 takes 0.5 s.
					if( col.a >= upperLimit ) this.up = false;
				}
				else
				{
					this.col = this.mat.color;
					this.col.a += Time.deltaTime * fadeSpeed;
					this.mat.color = this.col;
					if( this.mat.color.a >= upperLimit ) this.up = false;
				}
			}
			else
			{
				if( tintColorMode )
				{
					this.col = mat.GetColor("_TintColor");
					this.col.a -= Time.deltaTime * fadeSpeed;
					mat.SetColor("_TintColor",col);
					if( col.a <= lowerLimit ) this.up = true;
				}
				else
				{
					this.col = this.mat.color;
					this.col.a -= Time.deltaTime * fadeSpeed;
					this.mat.color = this.col;
					if( this.mat.color.a <= lowerLimit ) this.up = true;
				}
			}
		}
	}
	
	#region Fields
	
	public bool startOn;
	public float fadeSpeed;
	public float lowerLimit;
	public float upperLimit;
	public bool skinnedMeshRendererMode;
	public bool tintColorMode;
	[HideInInspector]
	public bool fading;
	/// <summary>
	/// Starts false, so the first swing after Awake fades down.
	/// </summary>
	bool up = false;
	Material mat;
	Color col;
	#endregion
}
