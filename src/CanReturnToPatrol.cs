/*
 * Check leaf that clears the running node and returns Failure on every call, whatever the
 * character's state.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CanReturnToPatrol", menuName = "BehaviourTree/LeafNodes/Check/CanReturnToPatrol")]
public class CanReturnToPatrol : CheckLeafNode
{
    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        runningNode = null;
        return NodeStatus.Failure;
    }
}
