// Part of the stand-in for the Unity engine: Time, advanced by the host one frame at a time.
namespace UnityEngine
{
	/// <summary>Frame clock. Inside FixedUpdate (and the physics step) time is the fixed time and
	/// deltaTime the fixed step. realtimeSinceStartup advances by the host's frame time, so runs repeat.</summary>
	public static class Time
	{
		internal static double t, fixedT, realT, levelT;
		internal static float dt;
		internal static int frames;
		internal static bool inFixed;

		public static float time { get { return (float)(inFixed ? fixedT : t); } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : dt; } }
		public static float smoothDeltaTime { get { return dt; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get { return (float)realT; } }
		public static int frameCount { get { return frames; } }

		internal static void BeginFrame(float frameTime)
		{
			frames++;
			dt = frameTime * timeScale;
			t += dt;
			levelT += dt;
			realT += frameTime;
		}

		internal static void Reset()
		{
			t = fixedT = realT = levelT = 0;
			dt = 0f;
			frames = 0;
			inFixed = false;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}
	}
}
