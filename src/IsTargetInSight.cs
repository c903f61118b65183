/*
 * Check leaf that returns Success when the current target entry's inSight flag is set and Failure
 * otherwise; it assumes a current target.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IsTargetInSight", menuName = "BehaviourTree/LeafNodes/Check/IsTargetInSight")]
public class IsTargetInSight : CheckLeafNode
{
    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        runningNode = null;
        return character.currentTarget.inSight ? NodeStatus.Success : NodeStatus.Failure;
    }
}
