/*
 * Plays monster animations under a charge-specific name, with "_negative", "_neutral" or
 * "_positive" appended from the Attractor's current charge. It registers itself as the Attractor's
 * listener in Awake. When the charge changes or resets, it replays the last requested animation
 * under the new suffix from the same time, so the clip swaps without restarting.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class IronlouseAnimationController : MonsterAnimationController, IAttractorListener
{
	private Attractor attractor;
	
	private MonsterAnimation currentAnimation;

	public override void Awake ()
	{
		base.Awake();
		attractor = GetComponent<Attractor>();
		attractor.AddListener(this);
	}

	public override void Play (MonsterAnimation a)
	{
		currentAnimation = a;
		animations.Play(SuffixedAnimationName(a));
	}

	public override void ForceWalk ()
	{
		currentAnimation = MonsterAnimations.walk;
		// Shows the first frame of the walk clip for the current charge without playing it.
		exSpriteAnimClip.FrameInfo fi = animations.GetAnimation(SuffixedAnimationName(MonsterAnimations.walk)).clip.frameInfos [0];
		sprite.SetSprite(fi.atlas, fi.index, false);
	}

	public string SuffixedAnimationName (MonsterAnimation a)
	{
		if (attractor.charge == Charge.Negative)
			return a.name + "_negative";
		else if (attractor.charge == Charge.Neutral)
			return a.name + "_neutral";
		else
			return a.name + "_positive";
	}

	
	/// <summary>
	/// Uses the animation last passed to Play or ForceWalk. Nothing happens when no animation is
	/// currently playing.
	/// </summary>
	public void UpdateCurrentAnimation ()
	{
		string newAnimationName = SuffixedAnimationName(currentAnimation);
		exSpriteAnimState currentAnimationState = animations.GetCurrentAnimation();
		if (currentAnimationState != null)
			animations.Play(newAnimationName, currentAnimationState.time);
	}

	public override void OnChargeChange (Charge _old, Charge _new)
	{
		UpdateCurrentAnimation();
	}

	public override void OnChargeReset (Charge c)
	{
		UpdateCurrentAnimation();
	}

	public override void OnChargeableChange (bool c)
	{}
}
