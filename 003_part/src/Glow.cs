/*
 * Tints the mesh's _TintColor with the color configured for its current charge, scaled by an
 * alpha. On Awake it registers with the nearest Attractor up its hierarchy so that charge
 * notifications reach it.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[Serializable]
public class Glow : MonoBehaviour, IAttractorListener
{
	private Renderer _renderer;
	private float _alpha = 0.5f;
	private Color currentColor = Color.white;
	
	public virtual void OnChargeChange(Charge old_c, Charge new_c)
	{
		charge = new_c;
	}
	
	public virtual void OnChargeReset(Charge c)
	{
		charge = c;
	}
	
	public virtual void OnChargeableChange(bool chargeable)
	{}	
	
	public Charge charge {
		set {
			if(value == Charge.Positive)
				currentColor = ColorConfig.config.positiveColor;
			else if(value == Charge.Neutral)
				currentColor = ColorConfig.config.neutralColor;
			else
				currentColor = ColorConfig.config.negativeColor;
			// In play mode renderer.material gives a per-renderer copy; outside play mode the
			// shared material asset is tinted instead.
			if(Application.isPlaying)
				renderer.material.SetColor("_TintColor", new Color(currentColor.r, currentColor.g, currentColor.b, currentColor.a*_alpha));
			else
				renderer.sharedMaterial.SetColor("_TintColor", new Color(currentColor.r, currentColor.g, currentColor.b, currentColor.a*_alpha));
		}
	}
	
	public float alpha {
		set {
			// Uses the renderer cached in Awake and skips the write when alpha is unchanged, so
			// Awake must have run first.
			if(_alpha != value) {
				_alpha = value;
				_renderer.material.SetColor("_TintColor", new Color(currentColor.r, currentColor.g, currentColor.b, currentColor.a*_alpha));
			}
		}
	}
	
	public void Awake()
	{
		_renderer = renderer;
		AttachToSomeParent(transform);
	}
	
	public void AttachToSomeParent(Transform t)
	{
		// Starts at t itself and stops at the first Attractor found; if none exists up to the
		// root, it registers nowhere.
		for(;t;t = t.parent) {
			Attractor a = t.GetComponent<Attractor>();
			if(a) {
			    a.SetGlow(this);
				break;
			}
		}
	}

	/// <summary>
	/// Reapplies the current color, scaled by the current alpha, to the material.
	/// </summary>
	public void UpdateColor()
	{
		if(Application.isPlaying)
			_renderer.material.SetColor("_TintColor", new Color(currentColor.r, currentColor.g, currentColor.b, currentColor.a*_alpha));
		else
			renderer.sharedMaterial.SetColor("_TintColor", new Color(currentColor.r, currentColor.g, currentColor.b, currentColor.a*_alpha));
	}
}
