// Part of the stand-in for the Unity engine: Debug, writing to the host's log.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Host.Write("Log", message); }
		public static void Log(object message, Object context) { Host.Write("Log", message); }
		public static void LogWarning(object message) { Host.Write("Warning", message); }
		public static void LogWarning(object message, Object context) { Host.Write("Warning", message); }
		public static void LogError(object message) { Host.Write("Error", message); }
		public static void LogError(object message, Object context) { Host.Write("Error", message); }
		public static void LogException(Exception exception, Object context) { Host.Write("Exception", exception); }

		/// <summary>
		/// Draws nothing here; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }

		/// <summary>A release build.</summary>
		public static bool isDebugBuild { get { return false; } }
	}
}
