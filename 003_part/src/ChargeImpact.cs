/*
 * Plays the "impact" sprite animation once on start, waits for its length, then destroys its own
 * GameObject.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ChargeImpact : MonoBehaviour
{
	public ChargeImpact()
	{
	}

	public IEnumerator Start()
	{
		exSpriteAnimation animations = GetComponent<exSpriteAnimation>();
		animations.Play("impact");
		yield return new WaitForSeconds(animations.GetAnimation("impact").length);
		UnityEngine.Object.Destroy(gameObject);
		yield break;
	}
}
