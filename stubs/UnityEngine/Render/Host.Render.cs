// Part of the stand-in for the Unity engine: the host side of rendering (GUI clicks and the record of drawn labels) and the render subsystem's hooks.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static partial class Host
	{
		/// <summary>Texts of the GUI labels drawn in the latest OnGUI pass.</summary>
		public static readonly List<string> guiLabels = new List<string>();
		/// <summary>Texts of the GUI buttons drawn in the latest OnGUI pass.</summary>
		public static readonly List<string> guiButtons = new List<string>();

		static readonly List<string> renderQueuedClicks = new List<string>();
		static readonly List<string> renderActiveClicks = new List<string>();

		/// <summary>Queues a click: the first GUI(Layout).Button with this text in the next OnGUI pass returns true.</summary>
		public static void ClickGUI(string label) { renderQueuedClicks.Add(label ?? ""); }

		internal static void DrawGUILabel(string text) { guiLabels.Add(text ?? ""); }

		internal static bool DrawGUIButton(string text)
		{
			text = text ?? "";
			guiButtons.Add(text);
			return GUI.enabled && renderActiveClicks.Remove(text);
		}

		static void RenderBeforeGUI()
		{
			guiLabels.Clear();
			guiButtons.Clear();
			renderActiveClicks.Clear();
			renderActiveClicks.AddRange(renderQueuedClicks);
			renderQueuedClicks.Clear();
		}

		static void RenderReset()
		{
			guiLabels.Clear();
			guiButtons.Clear();
			renderQueuedClicks.Clear();
			renderActiveClicks.Clear();
			GUI.color = Color.white;
			GUI.enabled = true;
			Gizmos.color = Color.white;
			Screen.ResetAll();
			QualitySettings.ResetAll();
			RenderSettings.ResetAll();
			Shader.ResetAll();
			MovieTexture.playing.Clear();
			Resources.ResetAll();
		}

		[ModuleInitializer]
		internal static void RenderInit()
		{
			beforeGUI += RenderBeforeGUI;
			// Clicks on buttons not drawn in that pass are lost.
			afterGUI += renderActiveClicks.Clear;
			reset += RenderReset;
			frameUpdate += dt =>
			{
				ParticleSystem.AdvanceAll(dt);
				MovieTexture.AdvanceAll(dt);
			};
		}
	}
}
