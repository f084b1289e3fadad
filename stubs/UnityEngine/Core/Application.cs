// Part of the stand-in for the Unity engine: Application (levels, paths, platform, language, quit).
using System;
using System.IO;

namespace UnityEngine
{
	public static partial class Application
	{
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static SystemLanguage systemLanguage { get { return Host.systemLanguage; } }

		/// <summary>-1 until a level is loaded (not changed by additive loads).</summary>
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>Loads at the end of the frame: destroys what isn't DontDestroyOnLoad, runs the host's builder.</summary>
		public static void LoadLevel(int index) { Host.QueueLoad(index, index.ToString(), false); }
		public static void LoadLevel(string name) { Host.QueueLoad(Host.LevelIndex(name), name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Host.QueueLoad(Host.LevelIndex(name), name, true); }

		public static void Quit() { Host.quitRequested = true; }

		static string root;
		/// <summary>The project's Assets folder: the project root is the nearest folder above the program
		/// holding Game.csproj, else the nearest above the current folder (else the current folder).</summary>
		public static string dataPath
		{
			get
			{
				if (root is null)
				{
					foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
						for (var d = new DirectoryInfo(start); d is not null && root is null; d = d.Parent)
							if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) root = d.FullName;
					root ??= Directory.GetCurrentDirectory();
				}
				return Path.Combine(root, "Assets");
			}
		}

		public static string persistentDataPath
		{
			get { string p = Host.persistentDataPath; Directory.CreateDirectory(p); return p; }
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11,
		LinuxPlayer = 13, WiiU = 30
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}
}
