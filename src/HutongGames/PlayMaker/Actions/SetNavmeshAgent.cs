/*
 * Enables or disables the navmesh agent of the assigned character, or else the owner Hotspot's
 * actuator, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Character")]
	[Tooltip("Enables or disables the actuator's navmesh")]
	public class SetNavmeshAgent : FsmStateAction
	{
		[RequiredField]
		public bool navmeshAgentEnabled; 
		
		[Tooltip("Character whose navmesh needs to be set. Leave the character field empty to set the actuator's navmesh")]
		public Character character;

		public override void Reset()
		{
			navmeshAgentEnabled = false;
			character = null;
		}

		public override void OnEnter()
		{
			var ch = character ? character : Fsm.Owner.gameObject.GetComponent<Hotspot>().actuator;
			// Goes through the character's agent field rather than looking up a component the way
			// EnableCharacterAgent does.
			ch.agent.enabled = navmeshAgentEnabled;
			
			Finish();
		}
	}
}
