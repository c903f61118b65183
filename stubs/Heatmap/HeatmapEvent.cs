// Stand-in for Unity Analytics Heatmap's HeatmapEvent: every call is recorded in Sent, nothing is sent (engine stand-in, see README).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace UnityAnalyticsHeatmap
{
	public static class HeatmapEvent
	{
		// Stand-in only: the calls made, oldest first, as "name:position" plus the options, e.g. "PlayerDeath:(1.00, 0.00, 2.00) {level=Suburra}".
		public static readonly List<string> Sent = new List<string>();

		public static AnalyticsResult Send(string eventName, Vector3 v, float time, Dictionary<string, object> options = null)
		{
			Sent.Add(eventName + ":" + v + AnalyticsEvent.Describe(options));
			return AnalyticsResult.Ok;
		}
	}
}
