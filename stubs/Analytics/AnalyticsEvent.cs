// Stand-in for UnityEngine.Analytics' AnalyticsEvent: every call is recorded in Sent, nothing is sent (engine stand-in, see README).
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	/// <summary>
	/// Only Ok exists in this stub; Unity's AnalyticsResult also has failure values such as
	/// NotInitialized and AnalyticsDisabled.
	/// </summary>
	public enum AnalyticsResult { Ok }

	public enum ScreenName { None, MainMenu, Settings, Map, Inventory, Loading }

	public static class AnalyticsEvent
	{
		// Stand-in only: the calls made, oldest first, as "Kind:parameter" (Custom adds its data, e.g. "Custom:dialogue_open {dialogue=Intro}").
		public static readonly List<string> Sent = new List<string>();

		static AnalyticsResult Record(string entry)
		{
			Sent.Add(entry);
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult GameStart() { return Record("GameStart"); }
		public static AnalyticsResult ScreenVisit(ScreenName screenName) { return Record("ScreenVisit:" + screenName); }
		public static AnalyticsResult ScreenVisit(string screenName) { return Record("ScreenVisit:" + screenName); }
		public static AnalyticsResult LevelStart(string levelName) { return Record("LevelStart:" + levelName); }
		public static AnalyticsResult LevelComplete(string levelName) { return Record("LevelComplete:" + levelName); }
		public static AnalyticsResult LevelFail(string levelName) { return Record("LevelFail:" + levelName); }
		public static AnalyticsResult TutorialStart(string tutorialId) { return Record("TutorialStart:" + tutorialId); }
		public static AnalyticsResult TutorialComplete(string tutorialId) { return Record("TutorialComplete:" + tutorialId); }

		public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData)
		{
			return Record("Custom:" + customEventName + Describe(eventData));
		}

		internal static string Describe(IDictionary<string, object> data)
		{
			if (data == null || data.Count == 0)
				return "";
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, object> pair in data)
				pairs.Add(pair.Key + "=" + pair.Value);
			return " {" + string.Join(", ", pairs) + "}";
		}
	}
}
