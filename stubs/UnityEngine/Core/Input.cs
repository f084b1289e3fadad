// Part of the stand-in for the Unity engine: Input, fed by the host (Host.Press/Release/SetAxis/SetMouse).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Keys pressed or released between frames show as down/up during the next frame; a key
	/// pressed and released between two frames still counts as held in that frame.</summary>
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Vector3 mouse;

		public static bool GetKey(KeyCode key) { return held.Contains(key) || down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool anyKeyDown { get { return down.Count > 0; } }

		/// <summary>The value the host set for the axis (no smoothing), else 0.</summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		public static Vector3 mousePosition { get { return mouse; } }

		internal static void Press(KeyCode k) { if (held.Add(k)) nextDown.Add(k); }
		internal static void Release(KeyCode k) { if (held.Remove(k)) nextUp.Add(k); }

		internal static void BeginFrame()
		{
			(down, nextDown) = (nextDown, down);
			(up, nextUp) = (nextUp, up);
			nextDown.Clear();
			nextUp.Clear();
		}

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear();
			axes.Clear();
			mouse = Vector3.zero;
		}
	}
}
