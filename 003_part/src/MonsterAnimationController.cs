/*
 * Plays a monster's sprite clips. Awake caches the exSpriteAnimation and exSprite on the same
 * object, and Play, Length and OnEnable then use them, looking clips up by the MonsterAnimation's
 * name. The charge callbacks are empty virtual hooks.
 */
using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class MonsterAnimationController : UnityEngine.MonoBehaviour
{
	
	protected exSpriteAnimation animations;
	
	protected exSprite sprite;
	
	public MonsterAnimationController()
	{
	}
	
	public virtual void Awake()
	{
		animations = (exSpriteAnimation)this.GetComponent(typeof(exSpriteAnimation));
		sprite = (exSprite)this.GetComponent(typeof(exSprite));
	}
	
	public virtual void Play(MonsterAnimation animation)
	{
		animations.Play(animation.name);
	}
	
	public virtual void ForceWalk()
	{
		// Puts the walk clip's first frame straight onto the sprite, without starting the clip.
		exSpriteAnimClip.FrameInfo frame = animations.GetAnimation(MonsterAnimations.walk.name).clip.frameInfos[0];
		sprite.SetSprite(frame.atlas, frame.index, false);
	}
	
	public virtual void OnChargeChange(Charge old_c, Charge new_c) {}
	public virtual void OnChargeReset(Charge c) {}
	public virtual void OnChargeableChange(bool chargeable) {}
	
	public float Length(MonsterAnimation animation)
	{
		return animations.GetAnimation(animation.name).length;
	}
	
	public void OnEnable()
	{
		animations.Resume();
	}
}
