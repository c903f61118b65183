/*
 * Subscribes to a character's ModeChanged event when the state is entered. While the state lasts,
 * it sends actionEvent or explorationEvent to match the new mode, and it unsubscribes on exit.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Character")]

	public class WaitForModeChanged : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("The character whose mode we are waiting to change. Default if empty is Player")]
		public FsmOwnerDefault character;

		[Tooltip("Event to send when mode is changed to Exploration.")]
		public FsmEvent explorationEvent;
		
		[Tooltip("Event to send when mode is changed to Action.")]
		public FsmEvent actionEvent;

		private Character eventCharacter;

		public override void Reset()
		{
			character = null;
			explorationEvent = null;
			actionEvent = null;
		}

		public override void OnEnter()
		{
			// Falls back to the player when the target object is missing or has no Character.
			eventCharacter = Fsm.GetOwnerDefaultTarget(character) == null || 
			                 Fsm.GetOwnerDefaultTarget(character).GetComponent<Character>() == null ? 
				Character.GetPlayer() : Fsm.GetOwnerDefaultTarget(character).GetComponent<Character>();
			
			eventCharacter.ModeChanged += ModeChanged;
		}

		public void ModeChanged()
		{
			// The mode is read when the event fires. Any other mode, or an unassigned event, sends
			// nothing.
			if (eventCharacter.CurrentMode == Mode.Action && actionEvent != null)
			{
				Fsm.Event(actionEvent);
			}
			else if (eventCharacter.CurrentMode == Mode.Exploration && explorationEvent != null)
			{
				Fsm.Event(explorationEvent);
			}
		}

		public override void OnExit()
		{
			// Removes the handler from the same character that OnEnter subscribed to.
			eventCharacter.ModeChanged -= ModeChanged;
		}
	}
}
