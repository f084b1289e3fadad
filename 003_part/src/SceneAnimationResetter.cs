/*
 * On scene entry, poses the object at the first frame of its default animation clip, then stops
 * the animation.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable()]
public class SceneAnimationResetter : SceneBehaviour
{

	public override void OnSceneEnter ()
	{
		animation.Play ();
		animation [animation.clip.name].time = 0;
		animation.Sample ();
		animation.Stop ();
	}
	
}
