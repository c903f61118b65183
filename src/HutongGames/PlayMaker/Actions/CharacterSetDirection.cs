/*
 * Turns a Character toward the target object's position and ends at once, sending finishEvent. If
 * no character is assigned, the owner's Character is used. With an empty targetObject the rotation
 * is skipped, but the event is still sent.
 */
using UnityEngine;
using System;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Custom")]
    [Tooltip("Makes a Character move towards a Target. Optionally sends an event when successful." +
             "The Target can be specified as a Game Object or a world Position. " +
             "If you specify both, then the Position is used as a local offset from the Object's Position.")]
    public class CharacterSetDirection : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("The Character")]
        public Character character;

        [Tooltip("Target object in the desired direction")]
        public FsmGameObject targetObject;

        [Tooltip("Event to send when the Finish Distance is reached.")]
        public FsmEvent finishEvent;

        public override void Reset() { }

        public override void OnEnter()
        {
            character = character ? character : Owner.GetComponent<Character>();

            if (targetObject.Value)
            {
                character.SetRotation(targetObject.Value.transform.position);
            }
            // Finish runs before Fsm.Event, so the event is sent after the action has already
            // marked itself finished.
            Finish();
            Fsm.Event(finishEvent);

        }
    }
}
