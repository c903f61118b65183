/*
 * Sets the enabled flag of a character's NavMeshAgent to `enable`, using the assigned character or
 * else the owner Hotspot's actuator, then finishes.
 */
using UnityEngine;
using UnityEngine.AI;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Custom")]
    [Tooltip("Enable a character's component")]
    public class EnableCharacterAgent : FsmStateAction
    {
        public Character character;
        public bool enable = true;

        public override void OnEnter()
        {
            Character ch = character ? character : Fsm.Owner.gameObject.GetComponent<Hotspot>().actuator;

            NavMeshAgent agent = ch.GetComponent<NavMeshAgent>();
            // If the character has no agent, nothing changes, but the action still finishes.
            if (agent)
            {
                agent.enabled = enable;
            }
            Finish();
        }
    }
}
