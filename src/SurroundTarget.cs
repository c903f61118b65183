/*
 * Action leaf that moves the character to the far side of its current target at the weapon's stop
 * distance, or up beside a blocking character. It reports Running until the move completes.
 * Per-character state lives in static maps shared by all instances: the destination, the target
 * position at planning time, claimed blockers, and a move counter. A new plan is made when there
 * is no destination or the target has moved more than 0.3 units; otherwise the current move is
 * followed. Success and Failure both clear this state through Clean.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "SurroundTarget", menuName = "BehaviourTree/LeafNodes/Actions/SurroundTarget")]
public class SurroundTarget : ActionLeafNode
{
    [HideInEditorMode]
    [DictionaryDrawerSettings(DisplayMode = DictionaryDisplayOptions.Foldout, IsReadOnly = true, KeyLabel = "Character Hash", ValueLabel = "Position")]
    private static Dictionary<int, Vector3> movementPositions;

    [HideInEditorMode]
    [DictionaryDrawerSettings(DisplayMode = DictionaryDisplayOptions.Foldout, IsReadOnly = true, KeyLabel = "Character Hash", ValueLabel = "Position")]
    private static Dictionary<int, Vector3> targetsPositions;

    [HideInEditorMode]
    [DictionaryDrawerSettings(DisplayMode = DictionaryDisplayOptions.Foldout, IsReadOnly = true, KeyLabel = "Blocker Hash", ValueLabel = "Character Hash")]
    public static Dictionary<int, int> teammates;

    [HideInEditorMode]
    [DictionaryDrawerSettings(DisplayMode = DictionaryDisplayOptions.Foldout, IsReadOnly = true, KeyLabel = "Character Hash", ValueLabel = "Move Counters")]
    public static Dictionary<int, int> moveCount;

    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        Setup(character);

        if (targetsPositions.TryGetValue(character.GetHashCode(), out Vector3 targetPosition) && character.currentTarget != null && Vector3.Distance(targetPosition, character.currentTarget.character.transform.position) > .3f
            || !movementPositions.TryGetValue(character.gameObject.GetHashCode(), out Vector3 movementPosition))
        {
            if (character.currentTarget == null || character.blockingCharacter != null && teammates.ContainsKey(character.blockingCharacter.GetHashCode()))
                return Failure(character, out runningNode);

            // The ray is cast from one unit above the target, pointing away from the character, up
            // to the stop distance; no hit means the far side is open.
            if(!Physics.Raycast(character.currentTarget.character.transform.position + Vector3.up * 1f, (character.currentTarget.character.transform.position - character.transform.position), out RaycastHit raycastHit, CombatSettings.Instance.GetStopDistance(character, character.HeldWeapon)))
            {
                // Example: with the target at x 0, the character at x 4 and a stop distance of 3,
                // the destination is x -3, on the target's opposite side.
                Vector3 newMovementPosition = character.currentTarget.character.transform.position.x < character.transform.position.x ? character.currentTarget.character.transform.position - (Vector3.right * CombatSettings.Instance.GetStopDistance(character, character.HeldWeapon)): character.currentTarget.character.transform.position + (Vector3.right * CombatSettings.Instance.GetStopDistance(character, character.HeldWeapon));

                if (character.blockingCharacter != null && !teammates.ContainsKey(character.blockingCharacter.GetHashCode()))
                    teammates.Add(character.blockingCharacter.GetHashCode(), character.GetHashCode());

                if (targetsPositions.ContainsKey(character.GetHashCode()))
                    targetsPositions[character.GetHashCode()] = character.currentTarget.character.transform.position;
                else
                    targetsPositions.Add(character.GetHashCode(), character.currentTarget.character.transform.position);

                if (!Move(character, newMovementPosition))
                    return Failure(character, out runningNode);
            }
            else if(character.blockingCharacter != null)
            {
                Vector3 newMovementPosition = character.blockingCharacter.transform.position;
                // Aims one characterStep from the blocker on the character's side; for example, a
                // blocker at x 5, a character at x 2 and a step of 1 give x 4.
                newMovementPosition.x += newMovementPosition.x > character.transform.position.x ? -CharacterSettings.Instance.characterStep : CharacterSettings.Instance.characterStep;
                if(CharacterSettings.Distance(character.transform.position, character.currentTarget.character.transform.position) > CombatSettings.Instance.GetStopDistance(character, character.HeldWeapon))
                {
                    if (!Move(character, newMovementPosition))
                        return Failure(character, out runningNode);
                }
                else
                    return Failure(character, out runningNode);
            }
            else
                return Failure(character, out runningNode);
        }
        else
        {
            if (Vector3.Distance(character.transform.position, movementPosition) < .1f)
                return Success(character, out runningNode);
            else if(Vector3.Distance(character.agent.destination, movementPosition) > .1f)
            {
                if (!Move(character, movementPosition))
                    return Failure(character, out runningNode);
            }
            else if (targetsPositions.ContainsKey(character.GetHashCode()) && Vector3.Distance(character.agent.destination, targetsPositions[character.GetHashCode()]) > CombatSettings.Instance.GetStopDistance(character, character.HeldWeapon) + .5f)
            {
                return Failure(character, out runningNode);
            }
        }

        return Running(character, out runningNode);
    }

    private bool Move(Character character, Vector3 position)
    {
        moveCount[character.GetHashCode()]++;
        // Example: the first three calls since the last reset may move; the fourth returns false,
        // and the caller then fails.
        if (moveCount[character.GetHashCode()] <= 3 && character.CanMoveTo(position, out NavMeshHit navMeshHit))
        {
            character.Move(navMeshHit.position, CharacterSettings.Instance.runningSpeed);
            movementPositions[character.gameObject.GetHashCode()] = navMeshHit.position;
            return true;
        }
        else
            return false;
    }
    private NodeStatus Failure(Character character, out LeafNode runningNode)
    {
        Clean(character);
        runningNode = null;
        return NodeStatus.Failure;
    }
    private NodeStatus Success(Character character, out LeafNode runningNode)
    {
        Clean(character);
        runningNode = null;
        return NodeStatus.Success;
    }
    private NodeStatus Running(Character character, out LeafNode runningNode)
    {
        runningNode = this;
        return NodeStatus.Running;
    }
    private void Clean(Character character)
    {
        if (movementPositions.ContainsKey(character.gameObject.GetHashCode()))
            movementPositions.Remove(character.gameObject.GetHashCode());
        if (targetsPositions.ContainsKey(character.GetHashCode()))
            targetsPositions.Remove(character.GetHashCode());

        // Releases the first blocker this character claimed; breaking right after Remove stops the
        // loop before the enumerator advances over the changed dictionary.
        if (teammates.ContainsValue(character.GetHashCode()))
        {
            foreach (KeyValuePair<int, int> keyValuePair in teammates)
            {
                if (keyValuePair.Value == character.GetHashCode())
                {
                    teammates.Remove(keyValuePair.Key);
                    break;
                }
            }
        }
    }
    private void Setup(Character character)
    {
        if(movementPositions == null)
            movementPositions = new Dictionary<int, Vector3>();
        if (targetsPositions == null)
            targetsPositions = new Dictionary<int, Vector3>();
        if (teammates == null)
            teammates = new Dictionary<int, int>();
        if (moveCount == null)
            moveCount = new Dictionary<int, int>();

        // A new character starts at zero; an existing one is reset unless this node is its
        // recorded running node, so consecutive Running ticks share one budget of three moves.
        if (!moveCount.ContainsKey(character.GetHashCode()))
            moveCount.Add(character.GetHashCode(), 0);
        else if (!BehaviourTree.runningNodes.ContainsKey(character.GetHashCode()) || (BehaviourTree.runningNodes.ContainsKey(character.GetHashCode()) && BehaviourTree.runningNodes[character.GetHashCode()] != this))
            moveCount[character.GetHashCode()] = 0;
    }
}
