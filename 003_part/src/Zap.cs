/*
 * Draws a zap sprite whose alpha and scale jitter follow the MagneticBuffer on its parent. The
 * play methods pick an animation and set isForced, which each FixedUpdate reads to set the tint
 * factor.
 */
using System;
using UnityEngine;

[Serializable]
public class Zap : MonoBehaviour
{	
	protected exSpriteAnimation animations;
	protected MagneticBuffer    magneticBuffer;
	protected MeshRenderer      localRenderer;
	
	public bool isForced;
	
	public void Awake() {
		animations = GetComponent<exSpriteAnimation>();
		magneticBuffer  = transform.parent.gameObject.GetComponent<MagneticBuffer>();
		localRenderer = GetComponent<MeshRenderer>();
    }
	
	public void ActivePositive() {
		isForced = false;
		animations.Play("active_positive");
	}
	
	public void ActiveNegative() {
		isForced = false;
		animations.Play("active_negative");		
	}
	
	public void ForcedPositive() {
		isForced = true;
		animations.Play("forced_positive");
	}
	
	public void ForcedNegative() {
		isForced = true;
		animations.Play("forced_negative");		
	}
	
	public void FixedUpdate() {
		ColorUpdate();
	}
	
	public void ColorUpdate() {
		// Buffer strength is raised to 2.5, floored at 0.1, then multiplied by 0.8 when forced or
		// 0.6 otherwise. At strength 1 and forced, alpha is 0.8 and x and y scales fall between
		// 0.92 and 1.08. At strength 0 and not forced, alpha is 0.06.
		float strength = Mathf.Max(0.1f, Mathf.Pow(magneticBuffer.Strength(), 2.5f));
		
		strength *= isForced ? 0.8f : 0.6f;
		
		localRenderer.material.SetColor("_TintColor", new Color(1, 1, 1, strength));
		
		float scaleVariation = 0.1f;
		scaleVariation *= strength;
		
		var scale = transform.localScale;
		scale.x = UnityEngine.Random.Range(1 - scaleVariation, 1 + scaleVariation);
		transform.localScale = scale;
		scale = transform.localScale;
		scale.y = UnityEngine.Random.Range(1 - scaleVariation, 1 + scaleVariation);
		transform.localScale = scale;
	}
}
