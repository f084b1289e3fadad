/*
 * Holds shared MonsterAnimation instances, one per clip name, for MonsterAnimationController. Play
 * and Length look clips up by these name strings.
 */
using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class MonsterAnimations
{
	[NonSerialized]
	public static MonsterAnimation turn = new MonsterAnimation
	{
		name = "turn"
	};
	
	[NonSerialized]
	public static MonsterAnimation walk = new MonsterAnimation
	{
		name = "walk"
	};
	
	[NonSerialized]
	public static MonsterAnimation clamped = new MonsterAnimation
	{
		name = "clamped"
	};
	
	[NonSerialized]
	public static MonsterAnimation unfold = new MonsterAnimation
	{
		name = "unfold"
	};
	
	[NonSerialized]
	public static MonsterAnimation fold = new MonsterAnimation
	{
		name = "fold"
	};
}
