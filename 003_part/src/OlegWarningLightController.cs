/*
 * Caches both renderers in Awake. TurnOn and TurnOff only show or hide them, so the selected clips
 * keep playing unseen. PlayBlue and PlayBoth pick the blue-only clip or the two-colour clip. Reset
 * stops coroutines, restores default animations and hides the light.
 */
using UnityEngine;
using System;

[Serializable]
public class OlegWarningLightController : SceneBehaviour {
    public exSpriteAnimation exAnim;
    public Animation lensFlare;
    private Renderer exSpriteRend;
    private Renderer lensRend;

    public void Awake() {
    	exSpriteRend = exAnim.renderer;
    	lensRend = lensFlare.renderer;
    }

    public override void OnSceneExit() {
        Reset();
    }

    public override void OnSceneInit() {
        Reset();
    }

    public override void OnSceneEnter() {}

	public void Reset() {
		StopAllCoroutines();
		exAnim.PlayDefault();
		lensFlare.Play();
		TurnOff();
	}

	public void PlayBlue() {
		lensFlare.Play();
    	exAnim.Play("warning_lightBlue");
    	lensFlare.Play("warning_light_nikolaiBlue");
	}

	public void PlayBoth() {
		lensFlare.Play();
    	exAnim.Play("warning_light");
    	lensFlare.Play("warning_light_nikolai");
	}

	public void TurnOff() {
        exSpriteRend.enabled = false;
        lensRend.enabled = false;
	}

	public void TurnOn() {
        exSpriteRend.enabled = true;
        lensRend.enabled = true;
	}
}
