// Part of the stand-in for the Unity engine: immediate-mode GUI that records what is drawn and answers buttons from clicks the host queued.
namespace UnityEngine
{
	/// <summary>Labels go to Host.guiLabels, buttons to Host.guiButtons; a button is true once in the
	/// OnGUI pass after Host.ClickGUI was called with its text.</summary>
	public static class GUI
	{
		public static Color color = Color.white;
		public static bool enabled = true;
	}

	public static class GUILayout
	{
		public static void Label(string text) { Host.DrawGUILabel(text); }
		public static bool Button(string text) { return Host.DrawGUIButton(text); }
	}
}
