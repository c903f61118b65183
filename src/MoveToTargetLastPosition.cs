/*
 * Action leaf that runs the character toward its current target's last seen position while the
 * character is farther away than the weapon's stop distance. A per-character timer, kept in a
 * static map keyed by hash code, spaces out repath attempts. After a move is issued, the timer is
 * set to brainRunDelay and then counts down by frame time. The node fails only when the last seen
 * position cannot be reached.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine.AI;

[CreateAssetMenu(fileName = "MoveToTargetLastPosition", menuName = "BehaviourTree/LeafNodes/Actions/MoveToTargetLastPosition")]
public class MoveToTargetLastPosition : ActionLeafNode
{
    [HideInEditorMode]
    [DictionaryDrawerSettings(DisplayMode = DictionaryDisplayOptions.Foldout, IsReadOnly = true, KeyLabel = "Character Hash", ValueLabel = "Timer")]
    private static Dictionary<int, float> movementTimers;

    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        int hash = character.GetHashCode();

        if (movementTimers == null)
            movementTimers = new Dictionary<int, float>();

        if (!movementTimers.ContainsKey(hash))
            movementTimers.Add(hash, 0);

        if (movementTimers[hash] <= 0)
        {
            if (CharacterSettings.Distance(character.transform.position, character.currentTarget.character.transform.position) > CombatSettings.Instance.GetStopDistance(character, character.HeldWeapon))
            {
                // Does not reissue the move when the agent already heads to a point within one
                // unit of the last seen position.
                if(Vector3.Distance(character.currentTarget.lastSeenPosition, character.agent.destination) > 1f)
                {
                    if (character.CanMoveTo(character.currentTarget.lastSeenPosition, out NavMeshHit navMeshHit))
                    {
                        movementTimers[hash] = CharacterSettings.Instance.brainRunDelay;
                        character.Move(navMeshHit.position, CharacterSettings.Instance.runningSpeed);
                    }
                    else
                    {
                        runningNode = null;
                        return NodeStatus.Failure;
                    }
                }
                // Returning itself as the running node keeps this leaf active while the character
                // is still out of range.
                runningNode = this;
                return NodeStatus.Success;
            }
            else
            {
                runningNode = null;
                return NodeStatus.Success;
            }
        }

        movementTimers[hash] -= Time.deltaTime;
        runningNode = null;
        return NodeStatus.Success;
    }
}
