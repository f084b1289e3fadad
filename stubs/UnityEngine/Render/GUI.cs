// Part of the stand-in for the Unity engine: immediate-mode GUI that records what is drawn and answers buttons from clicks the host queued.
namespace UnityEngine
{
	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";

		public GUIContent() { }
		public GUIContent(string text) { this.text = text ?? ""; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text ?? ""; this.image = image; }
	}

	/// <summary>Styles change nothing here.</summary>
	public class GUIStyle
	{
		public string name = "";

		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { if (other != null) name = other.name; }
	}

	/// <summary>Labels go to Host.guiLabels, buttons to Host.guiButtons; a button is true once in the
	/// OnGUI pass after Host.ClickGUI was called with its text.</summary>
	public static class GUI
	{
		public static Color color = Color.white;
		public static bool enabled = true;

		public static void Label(Rect position, string text) { Host.DrawGUILabel(text); }
		public static void Label(Rect position, GUIContent content) { Host.DrawGUILabel(content != null ? content.text : ""); }
		public static void Label(Rect position, string text, GUIStyle style) { Host.DrawGUILabel(text); }
		public static bool Button(Rect position, string text) { return Host.DrawGUIButton(text); }
		public static bool Button(Rect position, GUIContent content) { return Host.DrawGUIButton(content != null ? content.text : ""); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Host.DrawGUIButton(text); }
	}

	public static class GUILayout
	{
		public static void Label(string text) { Host.DrawGUILabel(text); }
		public static void Label(GUIContent content) { Host.DrawGUILabel(content != null ? content.text : ""); }
		public static void Label(string text, GUIStyle style) { Host.DrawGUILabel(text); }
		public static bool Button(string text) { return Host.DrawGUIButton(text); }
		public static bool Button(GUIContent content) { return Host.DrawGUIButton(content != null ? content.text : ""); }
		public static bool Button(string text, GUIStyle style) { return Host.DrawGUIButton(text); }
	}
}
