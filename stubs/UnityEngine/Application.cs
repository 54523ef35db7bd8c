// Stands in for Unity's Application, Screen and QualitySettings and the enums they use; settings come from environment variables.
using System;

namespace UnityEngine
{
	public enum SystemLanguage { Chinese, English, French, German, Japanese, Korean, Portuguese, Russian, Spanish, Thai, ChineseSimplified, ChineseTraditional, Unknown }
	public enum RuntimePlatform { IPhonePlayer, Android }
	public enum ScreenOrientation { Unknown, Portrait }

	public static class Application
	{
		public const string version = "1.0.0";
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate = -1;
		// Set by Quit; the host ends its loop when it sees it.
		public static bool quitRequested;
		// Called by LoadLevel with the scene name; the host loads the scene.
		public static Action<string> levelLoader;
		public static string loadedLevelName { get; private set; } = "";

		public static SystemLanguage systemLanguage {
			get {
				string s = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
				if (string.IsNullOrEmpty(s)) return SystemLanguage.English;
				return Enum.TryParse(s, out SystemLanguage l) ? l : SystemLanguage.Unknown;
			}
		}

		public static string identifier { get { return Environment.GetEnvironmentVariable("GAME_BUNDLE_ID") ?? "com.example.mining"; } }

		// The save folder: GAME_SAVE_DIR, else the current folder.
		public static string persistentDataPath {
			get {
				string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
				return string.IsNullOrEmpty(dir) ? Environment.CurrentDirectory : dir;
			}
		}

		public static void Quit()
		{
			PlayerPrefs.Save();
			quitRequested = true;
		}

		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
			if (levelLoader != null) levelLoader(name);
		}

		internal static void Clear()
		{
			targetFrameRate = -1;
			quitRequested = false;
			levelLoader = null;
			loadedLevelName = "";
			Screen.orientation = ScreenOrientation.Unknown;
			Screen.sleepTimeout = -1;
			QualitySettings.vSyncCount = 1;
		}
	}

	public static class Screen
	{
		public static ScreenOrientation orientation;
		public static int sleepTimeout = -1;
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
	}
}
