// Part of the stand-in for the Unity engine: the screen, quality settings and render settings as plain state.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;

		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	/// <summary>A 1280x720 windowed screen until SetResolution; the modes listed are a fixed set of common ones.</summary>
	public static class Screen
	{
		/// <summary>
		/// The list here is fixed and every mode reports 60 Hz, unlike Unity, which lists the modes
		/// the monitor supports.
		/// </summary>
		static readonly int[,] modes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 800 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };

		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen;
		public static bool showCursor;
		public static bool lockCursor;

		static Screen() { ResetAll(); }

		public static Resolution[] resolutions
		{
			get
			{
				var list = new Resolution[modes.GetLength(0)];
				for (int i = 0; i < list.Length; i++) list[i] = new Resolution { width = modes[i, 0], height = modes[i, 1], refreshRate = 60 };
				return list;
			}
		}

		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
		}

		public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }

		/// <summary>
		/// preferredRefreshRate is ignored and the size changes at once in this stub, whereas Unity
		/// switches resolution at the end of the frame.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		internal static void ResetAll()
		{
			width = 1280;
			height = 720;
			fullScreen = false;
			showCursor = true;
			lockCursor = false;
		}
	}

	public static class QualitySettings
	{
		static int level = 3;
		static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

		public static int vSyncCount = 1;
		public static int antiAliasing;
		public static int pixelLightCount = 2;

		internal static void ResetAll()
		{
			level = 3;
			vSyncCount = 1;
			antiAliasing = 0;
			pixelLightCount = 2;
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
		public static bool fog;
		public static Color fogColor;

		static RenderSettings() { ResetAll(); }

		internal static void ResetAll()
		{
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			fog = false;
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		}
	}
}
