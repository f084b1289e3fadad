/*
 * Drives TimeDelayFramework through the host loop, and Counter counts its calls, so each test
 * reads how often a delayed callable ran after counted frames or after menu and load cancellation.
 */
using Boo.Lang;
using UnityEngine;
using Xunit;

public class LoopTests : World
{
	class Counter : ICallable
	{
		public int calls;
		public object Call(object[] args) { calls++; return null; }
	}

	[Fact]
	public void TimeDelayFrameworkRunsADelayedCallableOnRealTime()
	{
		var task = new Counter();
		// With the time scale at zero, the call still falls due after half a second of frames.
		Time.timeScale = 0f;
		TimeDelayFramework.Add(0.5f, task);
		Host.Run(20);
		Assert.Equal(0, task.calls);
		Host.Run(20);
		Assert.Equal(1, task.calls);
		Host.Run(40);
		Assert.Equal(1, task.calls);
	}

	[Fact]
	public void CancellingTheMenusAndTheUnloadsDelaysKeepsTheDelaysAddedWithoutAnId()
	{
		var task = new Counter();
		TimeDelayFramework.Add(0.5f, task);
		TimeDelayFramework.StopAllWithIdent(TeslaGUIManager.timeDelayIdentifier);   // the menu closes
		GCUtility.LoadingDone();   // a level has loaded
		Host.Run(40);
		Assert.Equal(1, task.calls);
	}
}
