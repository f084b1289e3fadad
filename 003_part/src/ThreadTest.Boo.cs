/*
 * Starts 100 threads that each add 1 to a shared static counter 100 times under a lock, so num
 * ends at 10000 once all finish. Update copies the counter and the count of threads that have
 * begun into public fields shown in the inspector. The enums that follow carry no behavior of
 * their own.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Threading;

[System.Serializable]
public class ThreadTest : MonoBehaviour {

	List<Thread> threads;

	/// <summary>
	/// Static, so every instance shares these totals, and nothing resets them between runs of Test.
	/// </summary>
	static int num = 0;

	static int numThreads = 0;

	public int nthreads = 0;

	public int display = 0;

	static object _lock = new object();

	public void Update (){
		display = num;
		nthreads = numThreads;
	}
	
	public void Start (){
		Test();
	}

	public void Test (){
		threads = new  List<Thread>();
		for (int i = 0; i < 100; ++i){
			Thread th = new Thread(Node);
			threads.Add(th);
		}

		foreach(Thread th in threads){
			th.Start();
		}
	}

	public void Node (){
		// Interlocked is used because this count is changed outside the lock.
		Interlocked.Increment(ref numThreads);
		for (int i = 0; i < 100; ++i){
			Monitor.Enter(_lock);

			// Copying, doing unrelated work, then writing back is a read-modify-write; the lock
			// keeps other threads from writing num in between, so no increment is lost.
			var _num = num;
			var str = "aouth";
			for (int k = 0; k < 10; ++k){
				str += "th" + k;
			}
			
			num = _num + 1;

			Monitor.Exit(_lock);
		}
	}
}
//enums

[System.Serializable]
public enum AmbienceControllerVolumeMode {
	None,
	Additive
}

[System.Serializable]
public enum AmbiencePriority {
	Secondary,
	Primary
}

[System.Serializable]
public enum AmbienceStopperAction {
	KillBoth,
	KillPrimary
}

[System.Serializable]
public enum AmbienceTriggerVolumeType {
	Custom,
	DatabaseDefault
}

[System.Serializable]
public enum AmbienceVolumeChangerDirection {
	LeftToRight,
	BottomToTop
}

[System.Serializable]
public enum AmbienceVolumeChangerInterpolation {
	Linear,
	Logarithmic
}

[System.Serializable]
public enum AmbienceVolumeChangerVolumeType {
	Custom,
	FetchVolumeFromDatabase,
	FetchVolumeFromTrigger
}

[System.Serializable]
public enum AmbienceControllerIndex {
	A1,
	A2,
	A3,
	A4,
	A5,
	M1,
	M2,
	M3
}
/// <summary>
/// Each member is a distinct power of two, so several can be OR-ed into one value and tested with a
/// mask.
/// </summary>
[System.Serializable]
public enum Barrier {
	Tower1 = 1,
	Tower2 = 2,
	Nico = 4,
	NicoWindow = 8,
	TowerBottom = 16,
	Pipes = 32,
	Drill1 = 64,
	Drill2 = 128,
	Speedrun = 256,
	KillfieldDeep = 512,
	KillfieldRoots = 1024,
	Tower3 = 2048,
	Tower4 = 4096,
	Tower5 = 8192,
	Father = 16384,
	Orb = 32768,
	Tanngrisne = 65536,
	DungeonExit = 131072,
	MotherWindow = 262144,
	OlegCourtyard = 524288,
	PinnacleExit1 = 1048576,
	PinnacleExit2 = 2097152,
	NicoRations = 4194304,
	NicoTheatreThree = 8388608,
	SuitBreakableWall = 16777216
}

/// <summary>
/// Values are distinct powers of two from 1 to 256, listed out of numeric order.
/// </summary>
[System.Serializable]
public enum BuildMode {
	Alpha = 8,
	Ouya = 128,
	PC = 1,
	PCDemo = 4,
	PS3 = 16,
	PressBuild = 2,
	Vita = 64,
	WiiU = 32,
	XBox360 = 256
}

[System.Serializable]
public enum ButtonFunction {
	NewGame,
	LoadGame,
	Options,
	Exit,
	StartGame,
	Visuals,
	Audio,
	Back,
	Resume,
	ChangeControllerSet,
	ChangeKeyBinding,
	SlotButton,
	NewGameWithTimeMultiplier,
	GraphicsMenu,
	AudioMenu,
	ControlsMenu,
	ChangeResolution,
	ToggleFullScreen,
	GoToMainMenu,
	MusicVolume,
	AmbienceVolume,
	TotalVolume,
	ChangeLightQuality,
	OverWrite,
	ToggleVSync,
	ApplyGraphicsSettings,
	SelectionArrow,
	ChangeToggleCloakMode,
	FxVolume,
	CustomLanguage
}
[System.Serializable]
public enum Boss {
	Fernus = 1,
	Faradeus = 2,
	Nicolai = 4,
	GuerickesOrb = 8,
	King = 16
}

[System.Serializable]
public enum BarrierRequirementMode {
	RequireOpen,
	RequireNotOpen
}

[System.Serializable]
public enum BossRequirementMode {
	RequireDefeated,
	RequireAlive
}
