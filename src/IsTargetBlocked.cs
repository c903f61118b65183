/*
 * Check leaf that succeeds whenever blockingCharacter is set; SurroundTarget reads the same field
 * to step around the blocker.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IsTargetBlocked", menuName = "BehaviourTree/LeafNodes/Check/IsTargetBlocked")]
public class IsTargetBlocked : CheckLeafNode
{
    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        runningNode = null;
        return character.blockingCharacter != null ? NodeStatus.Success : NodeStatus.Failure;
    }
}
