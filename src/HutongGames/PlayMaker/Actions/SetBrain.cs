/*
 * Gives a character a new brain: the assigned character, or else the owner Hotspot's actuator. It
 * then calls Initialize on that brain with the character and finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Character")]
	[Tooltip("Sets a character's brain. Leave the character field empty to set the actuator's brain")]
	public class SetBrain : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The new brain that needs to be set")]
		public Brain newBrain;
		
		[Tooltip("Character whose brain needs to be set. Leave the character field empty to set the actuator's brain")]
		public Character character;

		public override void Reset()
		{
			newBrain = null;
			character = null;
		}

		public override void OnEnter()
		{
			var ch = character ? character : Fsm.Owner.gameObject.GetComponent<Hotspot>().actuator;
			ch.brain = newBrain;
			// Initialize runs only after the brain has been assigned to the character.
			ch.brain.Initialize(ch);

			Finish();
		}
	}
}
