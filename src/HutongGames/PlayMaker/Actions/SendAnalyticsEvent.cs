/*
 * Maps the chosen EventType to the matching Unity Analytics AnalyticsEvent call, then finishes at
 * once.
 */
using UnityEngine;
using UnityEngine.Analytics;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Utilities)]
	[Tooltip("Sends Analytics")]
	public class SendAnalyticsEvent : FsmStateAction
    {
        
        public enum EventType
		{
			GameStart,
			ScreenVisit,
			LevelStart,
			LevelComplete,
			LevelFail,
			TutorialStart,
			TutorialComplete
        }

		public EventType type;
		/// <summary>
		/// Passed as the level or tutorial argument. GameStart and ScreenVisit ignore it.
		/// </summary>
		public string eventParam;
		/// <summary>
		/// Used only by the ScreenVisit case.
		/// </summary>
		public ScreenName screenName;

		public override void OnEnter()
        {
			// The results of the analytics calls are not checked, so the action finishes whatever
			// they return.
			switch (type)
            {
				case EventType.GameStart:
					AnalyticsEvent.GameStart();
					break;
				case EventType.ScreenVisit:
					AnalyticsEvent.ScreenVisit(screenName);
					break;
				case EventType.LevelStart:
					AnalyticsEvent.LevelStart(eventParam);
					break;
				case EventType.LevelComplete:
					AnalyticsEvent.LevelComplete(eventParam);
					break;
				case EventType.LevelFail:
					AnalyticsEvent.LevelFail(eventParam);
					break;
				case EventType.TutorialStart:
					AnalyticsEvent.TutorialStart(eventParam);
					break;
				case EventType.TutorialComplete:
					AnalyticsEvent.TutorialComplete(eventParam);
					break;
			}

			Finish();
		}

	}
}
