// Stands in for UnityEngine.Application: level loading handed to the host, data paths, platform, quit and URLs.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static string levelName = "";

		public static string loadedLevelName
		{
			get { return levelName; }
		}

		public static int loadedLevel
		{
			get { return Engine.LevelIndex(levelName); }
		}

		public static bool isLoadingLevel
		{
			get { return Engine.IsLoading; }
		}

		public static void LoadLevel(string name)
		{
			Engine.LoadLevel(name, null);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.LoadLevel(name, op);
			return op;
		}

		public static string persistentDataPath
		{
			// Unlike Unity's per-application folder, this is GAME_DATA_PATH, or else a game-data
			// folder under the temp directory, and it is created on each read.
			get
			{
				string dataDir = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(dataDir))
				{
					dataDir = Path.Combine(Path.GetTempPath(), "game-data");
				}
				Directory.CreateDirectory(dataDir);
				return dataDir;
			}
		}

		public static string temporaryCachePath
		{
			get { return persistentDataPath; }
		}

		public static string dataPath
		{
			get { return Engine.ResourcesRoot; }
		}

		public static string streamingAssetsPath
		{
			get { return Engine.ResourcesRoot; }
		}

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;

		public static bool isEditor
		{
			get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isQuitting { get; private set; }

		public static string lastOpenedURL { get; private set; }

		public static int targetFrameRate { get; set; } = -1;

		public static bool runInBackground { get; set; }

		public static string version
		{
			get { return "1.0"; }
		}

		public static void Quit()
		{
			isQuitting = true;
		}

		/// <summary>
		/// Unlike Unity, which opens the address in the browser, this only records it in
		/// lastOpenedURL.
		/// </summary>
		public static void OpenURL(string url)
		{
			lastOpenedURL = url;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}
}
