/*
 * Returns the target Character to exploration: it empties its targets, clears wasAttacked and sets
 * its mode to Exploration. It then sends finishEvent and finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Utilities)]
	[Tooltip("Reset a character's targets")]
	public class ForceExplorationMode : FsmStateAction
	{
		[CheckForComponent(typeof(Character))]
		[RequiredField]
		public FsmOwnerDefault gameObject;
		[Tooltip("Event called when the target has been reset")]
		public FsmEvent finishEvent;

		public override void Reset()
		{
			finishEvent = null;
			gameObject = null;
		}

		public override void OnEnter()
        {
			var go = Fsm.GetOwnerDefaultTarget(gameObject);

			var character = go.GetComponent<Character>();
			character.targets.Clear();
			character.wasAttacked = false;
			// Targets and the attacked flag are cleared before the mode is assigned, so the
			// character is already reset when the mode changes.
			character.CurrentMode = Mode.Exploration;
			
			Fsm.Event(finishEvent);
			Finish();
		}
	}
}
