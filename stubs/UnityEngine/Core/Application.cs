// Stand-in for UnityEngine's Application, Screen, SleepTimeout and SystemLanguage (engine stand-in, see README).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		// Stand-in: the host may set the device language.
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		// Stand-in: every URL the game asked to open, in order.
		public static readonly List<string> openedURLs = new List<string>();
		// Stand-in: the scenes in the build, filled by the host.
		public static readonly List<string> scenesInBuild = new List<string>();
		static string dataPath = Path.Combine(Path.GetTempPath(), "StandIn", "persistent");

		// Stand-in: settable by the host; like the engine's, the folder exists once asked for.
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set { dataPath = value; }
		}

		public static bool CanStreamedLevelBeLoaded(string levelName)
		{
			return scenesInBuild.Contains(levelName);
		}

		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
		}
	}

	// Stand-in: the host may set the screen size and density.
	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static float dpi { get; set; } = 326f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}
}
