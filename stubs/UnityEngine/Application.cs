// Stand-in for Unity's Application: the data folder (setting UNITY_PERSISTENT_DATA_PATH), the platform (Android),
// the system language (setting UNITY_SYSTEM_LANGUAGE, English by default), scene loading by name (see Engine), and
// Quit/OpenURL, which only log what was asked (the host can read EngineHost.QuitRequested).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string dataPath;

		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "fishing-player", "persistent");
					Directory.CreateDirectory(p);
					dataPath = p;
				}
				return dataPath;
			}
		}
		internal static void ResetPaths() { dataPath = null; }

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static SystemLanguage systemLanguage
		{
			get
			{
				string s = Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE");
				return !string.IsNullOrEmpty(s) && Enum.TryParse(s, true, out SystemLanguage lang) ? lang : SystemLanguage.English;
			}
		}

		public static int targetFrameRate { get; set; } = -1;

		public static string loadedLevelName { get { return Engine.sceneName; } }

		// The switch happens at the start of the next frame; the operation is done once it has.
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestScene(levelName); }

		public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }

		public static void Quit()
		{
			Debug.Log("[Application] Quit");
			EngineHost.QuitRequested = true;
		}
	}
}
