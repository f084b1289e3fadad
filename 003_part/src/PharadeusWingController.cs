/*
 * Drives four wing sprite animations, front and back on each side, always switching all four to
 * the same named state, and toggles the left and right claw kill objects. Actions with an end
 * schedule a return to idle through Delay, which runs a callback in a coroutine on this component
 * after the front-right clip's length. delayBlocked lets PreAwake and Death keep such a pending
 * return from overwriting their pose; the other actions clear it.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PharadeusWingController : MonoBehaviour
{
	public exSpriteAnimation wingFrontFRight;
	public exSpriteAnimation wingBackFRight;
	public exSpriteAnimation wingFrontFLeft;
	public exSpriteAnimation wingBackFLeft;
	public GameObject clawKillLeft;
	public GameObject clawKillRight;
	/// <summary>
	/// The scheduled idle callbacks read this when they fire, not when they were scheduled.
	/// </summary>
	bool delayBlocked = false;
	
	public void  WingsPreAwakePosition()
	{
		delayBlocked = true;
		wingFrontFRight.Play("Front_Wing_PreAwake");
		wingBackFRight.Play("Back_Wing_PreAwake");
		wingFrontFLeft.Play("Front_Wing_PreAwake");
		wingBackFLeft.Play("Back_Wing_PreAwake");
	}
	
	public void  WingsAwake()
	{
		delayBlocked = false;
		wingFrontFRight.Play("Front_Wing_Awake");
		wingBackFRight.Play("Back_Wing_Awake");
		wingFrontFLeft.Play("Front_Wing_Awake");
		wingBackFLeft.Play("Back_Wing_Awake");
		// The front-right clip's length times the return to idle for all four wings.
		Delay(wingFrontFRight.GetAnimation("Front_Wing_Awake").length, new CallableAction(delegate {
			if (!delayBlocked)
				WingsIdle();
		}));
	}
	
	public void  WingsIdle()
	{
		wingFrontFRight.Play("Front_Wing_Idle");
		wingBackFRight.Play("Back_Wing_Idle");
		wingFrontFLeft.Play("Front_Wing_Idle");
		wingBackFLeft.Play("Back_Wing_Idle");
	}
	
	public void  WingsLightningstrike()
	{
		delayBlocked = false;
		wingFrontFRight.Play("Front_Wing_Lightningstrike");
		wingBackFRight.Play("Back_Wing_Lightningstrike");
		wingFrontFLeft.Play("Front_Wing_Lightningstrike");
		wingBackFLeft.Play("Back_Wing_Lightningstrike");
		Delay(wingFrontFRight.GetAnimation("Front_Wing_Lightningstrike").length, new CallableAction(delegate {
			if (!delayBlocked)
				WingsIdle();
		}));
	}
	
	public void  WingsCrashland()
	{
		delayBlocked = false;
		wingFrontFRight.Play("Front_Wing_Attack_Crashland");
		wingBackFRight.Play("Back_Wing_Attack_Crashland");
		wingFrontFLeft.Play("Front_Wing_Attack_Crashland");
		wingBackFLeft.Play("Back_Wing_Attack_Crashland");
		Delay(wingFrontFRight.GetAnimation("Front_Wing_Attack_Crashland").length, new CallableAction(delegate {
			if (!delayBlocked)
				WingsIdle();
		}));
	}
	
	public void  WingsDeath()
	{
		// Set so that an idle return still pending from an earlier action does not replace the
		// death pose.
		delayBlocked = true;
		wingFrontFRight.Play("Front_Wing_Death");
		wingBackFRight.Play("Back_Wing_Death");
		wingFrontFLeft.Play("Front_Wing_Death");
		wingBackFLeft.Play("Back_Wing_Death");
	}
	
	public void  WingsPostDeathPosition()
	{
		// Clears playAutomatically on each wing, then plays the PostDeath state half a second
		// later; delayBlocked is left as it is.
		wingFrontFRight.playAutomatically = false;
		wingBackFRight.playAutomatically = false;
		wingFrontFLeft.playAutomatically = false;
		wingBackFLeft.playAutomatically = false;
		Delay(0.50f, new CallableAction(delegate {
			wingFrontFRight.Play("Front_Wing_PostDeath");
			wingBackFRight.Play("Back_Wing_PostDeath");
			wingFrontFLeft.Play("Front_Wing_PostDeath");
			wingBackFLeft.Play("Back_Wing_PostDeath");
		}));
	}
	
	public void  WingsLayEgg()
	{
		delayBlocked = false;
		wingFrontFRight.Play("Front_Wing_Layegg");
		wingBackFRight.Play("Back_Wing_Layegg");
		wingFrontFLeft.Play("Front_Wing_Layegg");
		wingBackFLeft.Play("Back_Wing_Layegg");
		Delay(wingFrontFRight.GetAnimation("Front_Wing_Layegg").length, new CallableAction(delegate {
			if (!delayBlocked)
				WingsIdle();
		}));
	}
	
	public void  ClawLeftTurnOn()
	{
		clawKillLeft.SetActive(true);
	}
	
	public void  ClawLeftTurnOff()
	{
		clawKillLeft.SetActive(false);
	}
	
	public void  ClawRightTurnOn()
	{
		clawKillRight.SetActive(true);
	}
	
	public void  ClawRightTurnOff()
	{
		clawKillRight.SetActive(false);
	}
	
	public void  ResetAllClaws()
	{
		clawKillRight.SetActive(false);
		clawKillLeft.SetActive(false);
	}
	
	public void  Delay( float delay , Boo.Lang.ICallable f )
	{
		// The coroutine belongs to this component, so deactivating its GameObject drops any
		// callback still waiting.
		StartCoroutine(Waiter(delay,f));
	}
	
	public IEnumerator Waiter(  float delay , Boo.Lang.ICallable f )
	{
		yield return new WaitForSeconds(delay);
		f.Call(new object[] {});
	}
	
	/// <summary>
	/// Adapts a plain Action to Boo.Lang.ICallable; Call ignores its arguments and returns null.
	/// </summary>
	private class CallableAction : Boo.Lang.ICallable
	{
		readonly Action action;
		
		public CallableAction( Action action )
		{
			this.action = action;
		}
		
		public object Call( object[] args )
		{
			action();
			return null;
		}
	}
}
