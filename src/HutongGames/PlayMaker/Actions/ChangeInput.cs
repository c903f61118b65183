/*
 * Turns input on or off by enabling or disabling an EventSystem, then finishes and sends the
 * finish event.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.EventSystems;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Utilities")]
	[Tooltip("Enable/Disable input for cinematic moments end")]
	public class ChangeInput : FsmStateAction
	{
		[CheckForComponent(typeof(EventSystem))]
		public FsmGameObject eventSystem;
		public FsmBool enabled;
		public FsmEvent finishEvent;

		public override void Reset()
		{
			finishEvent = null;
			eventSystem = null;
			enabled = null;
		}

		public override void OnEnter()
		{
			// The EventSystem is chosen in this order: the given object's, the current one, then
			// the UI manager's. If all are missing, only a warning is logged, and the action still
			// finishes.
			var targetInput = eventSystem.Value ? eventSystem.Value.GetComponent<EventSystem>() : EventSystem.current;
			targetInput = targetInput ? targetInput : UIManager.eventSystem;
			if (targetInput)
			{
				targetInput.enabled = enabled.Value;
			}
			else
			{
				Debug.LogWarning("Missing EventSystem or EventSystem is not propeerly Tagged");
			}
			Finish();
			Fsm.Event(finishEvent);
		}
	}
}
