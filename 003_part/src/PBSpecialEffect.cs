/*
 * On each push it shakes the camera by playing one of two named clips on the camera's Animation
 * component.
 */
using System;
using UnityEngine;

[Serializable]
public class PBSpecialEffect : MonoBehaviour, IPBListener
{
	
	[Serializable]
	public enum effectType {
		CameraShake,
		CameraBarrierShake
	}
	
	public effectType effect;

	public void OnPushButton()
	{
		if (effect == effectType.CameraShake) {
			var anim = CameraController.controller.cam.animation;
			// Stopping the animation first makes a repeated push begin the shake again from the
			// start.
			anim.Stop();
			anim.Play("Quake");
		} else if (effect == effectType.CameraBarrierShake) {
			var anim = CameraController.controller.cam.animation;
			anim.Stop();
			anim.Play("QuakeBarrier");
		}
	}
}
