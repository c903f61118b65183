/*
 * Moves a Character toward a target point through its navigation agent and sends finishEvent once
 * it is within targetDistance. OnEnter finds the character: first the assigned field, then the
 * owner's Character, then the actuator of the owner's Hotspot. It then computes targetPos with
 * UpdateTargetPos and issues the first Move. Each frame, OnUpdate checks health and distance, and
 * issues Move again when the agent's destination no longer matches targetPos. OnUpdate never calls
 * UpdateTargetPos, so targetPos stays where OnEnter put it. usingHotspot holds whether the
 * character had a stored hotspot on the previous frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Custom")]
    [Tooltip("Makes a Character move towards a Target. Optionally sends an event when successful." +
             "The Target can be specified as a Game Object or a world Position. " +
             "If you specify both, then the Position is used as a local offset from the Object's Position.")]
    public class CharacterMoveToTarget : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("The Character to Move")] public Character character;

        [Tooltip("A target Character to move towards. Or use a world Target Position below.")]
        public FsmGameObject targetObject;

        [Tooltip("A world position if no Target Object. Otherwise used as a local offset from the Target Object.")]
        public FsmVector3 targetPosition;

        [Tooltip("The distance added to the target at which the character will stop.")]
        public FsmFloat targetDistance;

        [Tooltip("Event to send when the Finish Distance is reached.")]
        public FsmEvent finishEvent;

        [Tooltip("Should the character run?")] public FsmBool shouldRun;

        private GameObject goTarget;
        private Vector3 targetPos;

        private bool usingHotspot = false;

        public override void Reset()
        {
            character = null;
            targetObject = null;
            targetPosition = null;
            targetDistance = null;
            finishEvent = null;
            shouldRun = false;
        }

        public override void OnEnter()
        {
            // Values below 0.3 are raised to 0.3, so 0 becomes 0.3. The new value is written into
            // the FsmFloat itself, so a shared variable keeps it.
            if (targetDistance.Value < 0.3f)
            {
                targetDistance.Value = 0.3f;
            }

            // Unity's implicit bool test keeps an assigned character and otherwise takes the
            // owner's Character component.
            character = character ? character : Owner.GetComponent<Character>();

            if (!character)
            {
                //if still not found
                character = Owner.GetComponent<Hotspot>().actuator;
            }

            // The bool result is ignored. When the target cannot be resolved, targetPos keeps
            // whatever value it held before.
            UpdateTargetPos();

            if (DebugSettings.Instance.characterDebugLogs)
                Debug.Log(targetPos);

            // Cleared so the first OnUpdate does not compare against a flag left from an earlier
            // run of this state.
            usingHotspot = false;

            // Running speed is used when shouldRun is set or the character is in Action mode;
            // otherwise walking speed is used.
            character.Move(targetPos,
                shouldRun.Value || character.CurrentMode == Mode.Action
                    ? CharacterSettings.Instance.runningSpeed
                    : CharacterSettings.Instance.walkingSpeed);
        }

        public override void OnUpdate()
        {
            // Only health strictly below zero takes this branch. It sends the same finishEvent as
            // arriving at the target.
            if (character.CurrentHealth < 0)
            {
                LogWarning(character.name + " is dead");
                Fsm.Event(finishEvent);
                Finish();
            }

            // This is a straight-line test. For example, a character at (0,0,0) with a target at
            // (0.2,0,0.1) has a distance of about 0.224, which is below 0.3, so the action
            // finishes.
            if ((character.transform.position - targetPos).magnitude < targetDistance.Value)
            {
                Fsm.Event(finishEvent);
                Finish();
            }
            else
            {
                // A new path is only considered when the agent's destination is farther than
                // targetDistance from targetPos and targetPos can still be reached on the navmesh.
                if (Vector3.Distance(character.agent.destination, targetPos) > targetDistance.Value &&
                    character.CanMoveTo(targetPos, out NavMeshHit hit, targetPos.z, true))
                {
                    // && binds tighter than ||. Move is issued again when the stored hotspot was
                    // present last frame and is now gone, or when the destination differs from
                    // targetPos at all.
                    if (usingHotspot && character.storedHotspot == null || targetPos != character.agent.destination)
                    {
                        character.Move(targetPos,
                            shouldRun.Value || character.CurrentMode == Mode.Action
                                ? CharacterSettings.Instance.runningSpeed
                                : CharacterSettings.Instance.walkingSpeed);
                    }
                }
            }

            // Stored for the comparison on the next frame.
            usingHotspot = character.storedHotspot != null;
        }

        /// <summary>
        /// Builds targetPos from the target object, the position, or both, and lifts it by 0.01. If
        /// CanMoveTo succeeds, targetPos is snapped to the navmesh hit and the method returns true.
        /// It returns false when there is no character, no target of either kind, or the point
        /// cannot be reached; in the last case targetPos keeps the unsnapped value.
        /// </summary>
        public bool UpdateTargetPos()
        {
            if (!character)
            {
                return false;
            }

            goTarget = targetObject.Value;

            if (goTarget == null && targetPosition.IsNone)
            {
                return false;
            }

            if (goTarget != null)
            {
                // The position acts as an offset. For example, an object at (2,0,5) with a
                // position of (1,0,0) gives (3,0,5).
                targetPos = !targetPosition.IsNone
                    ? goTarget.transform.position + targetPosition.Value
                    : goTarget.transform.position;
            }
            else
            {
                targetPos = targetPosition.Value;
            }

            targetPos += Vector3.up * 0.01f;

            if (character.CanMoveTo(targetPos, out NavMeshHit hit, targetPos.z, true))
            {
                targetPos = hit.position;
                return true;
            }

            return false;
        }
    }
}
