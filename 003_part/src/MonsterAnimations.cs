using System;
using Boo.Lang.Runtime;
using System.Text;

/// <summary>
/// Shared animation descriptors; the name strings must match the clip names in exSpriteAnimation,
/// since Play and Length look clips up by name.
/// </summary>
[System.Serializable]
public class MonsterAnimations
{
	[NonSerialized]
	public static MonsterAnimation turn = new MonsterAnimation
	{
		name = new StringBuilder().Append("turn").ToString()
	};
	
	[NonSerialized]
	public static MonsterAnimation walk = new MonsterAnimation
	{
		name = new StringBuilder().Append("walk").ToString()
	};
	
	[NonSerialized]
	public static MonsterAnimation clamped = new MonsterAnimation
	{
		name = new StringBuilder().Append("clamped").ToString()
	};
	
	[NonSerialized]
	public static MonsterAnimation unfold = new MonsterAnimation
	{
		name = new StringBuilder().Append("unfold").ToString()
	};
	
	[NonSerialized]
	public static MonsterAnimation fold = new MonsterAnimation
	{
		name = new StringBuilder().Append("fold").ToString()
	};
}
