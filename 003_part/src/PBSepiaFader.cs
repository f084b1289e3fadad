/*
 * On each push it enables the sepia tone and fade components on the controller's camera, then
 * fades in or out depending on fadeInn.
 */
using System;
using UnityEngine;

[Serializable]
public class PBSepiaFader : MonoBehaviour, IPBListener 
{
	public bool fadeInn;
	
	public PBSepiaFader () {
		fadeInn = true;
	}

	public void OnPushButton () {
		var camera = CameraController.controller.cam;
		var effect = camera.GetComponent<SepiaToneEffect>();
		effect.enabled = true;
		var fade = camera.GetComponent<SepiaFade>();
		fade.enabled = true;
		if (fadeInn)
			fade.FadeInn();
		else
			fade.FadeOut();
	}
}
