/*
 * Calls FadeInn or FadeOut on Target at each push-button event; fadeInn picks which one.
 */
using System;
using UnityEngine;

[Serializable]
public class PBFader : MonoBehaviour, IPBListener
{
	public Fade Target;
	
	public bool fadeInn = true;
	
	public void OnPushButton () {
		if (fadeInn) Target.FadeInn();
		else Target.FadeOut();
	}
}
