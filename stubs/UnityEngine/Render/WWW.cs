// Part of the stand-in for the Unity engine: WWW for file:// URLs (read at once) and Application.CaptureScreenshot writing a blank PNG.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>A file:// URL is read when constructed, so the request is done at once. Other URLs
	/// (there is no network here) and missing files end with <c>error</c> set and no data.</summary>
	public class WWW : IDisposable
	{
		readonly byte[] _bytes = new byte[0];

		public WWW(string url)
		{
			this.url = url;
			if (url == null || !url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				error = "Unsupported URL (only file:// is available): " + url;
				return;
			}
			string path = Uri.UnescapeDataString(url.Substring(7));
			// file:///C:/x leaves "/C:/x" on Windows.
			if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
			try { _bytes = File.ReadAllBytes(path); }
			catch (Exception e) { error = "Couldn't open file " + path + ": " + e.Message; }
		}

		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public string text { get { return Encoding.UTF8.GetString(_bytes); } }

		public void Dispose() { }
	}

	public static partial class Application
	{
		/// <summary>Writes a black, opaque PNG of the screen's size (times superSize) at that path.</summary>
		public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 0); }

		public static void CaptureScreenshot(string filename, int superSize)
		{
			int scale = System.Math.Max(1, superSize);
			string dir = Path.GetDirectoryName(Path.GetFullPath(filename));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllBytes(filename, Png.Blank(Screen.width * scale, Screen.height * scale));
		}
	}
}
