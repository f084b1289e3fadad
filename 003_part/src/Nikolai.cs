/*
 * A Predator variant that uses the oleg sound set. PullLever requests extraordinary animation 0,
 * and ExtraOridnaryAnimation returns pull_lever for every index.
 */
using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class Nikolai : Predator
{
	public Nikolai()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
		localSoundConfig = SoundConfig.config.oleg;
	}
	
	public override Predator.Animation ExtraOridnaryAnimation(int index)
	{
		return Nikolai.NikolaiAnimations.pull_lever;
	}
	
	public void PullLever()
	{
		this.extraordinaryAnimation(0);
	}
	
	public static class NikolaiAnimations
	{
		[NonSerialized]
		private static Predator.AnimationSpace G;
		
		[NonSerialized]
		public static Predator.Animation pull_lever;
		static NikolaiAnimations()
		{
			// pull_lever is marked as a grounded animation.
			G = Predator.AnimationSpace.Grounded;
			pull_lever = new Predator.Animation
			{
				name = "pull_lever",
				space = Nikolai.NikolaiAnimations.G
			};
		}
	}
}
