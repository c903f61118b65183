/*
 * Action leaf that clears the running node and returns Failure on every call.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ReturnToPatrol", menuName = "BehaviourTree/LeafNodes/Actions/ReturnToPatrol")]
public class ReturnToPatrol : ActionLeafNode
{
    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        runningNode = null;
        return NodeStatus.Failure;
    }
}
