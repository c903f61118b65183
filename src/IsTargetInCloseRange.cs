/*
 * Check leaf that compares the straight-line distance to the current target with
 * closeRangeDistance; it assumes currentTarget is set.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IsTargetInCloseRange", menuName = "BehaviourTree/LeafNodes/Check/IsTargetInCloseRange")]
public class IsTargetInCloseRange : CheckLeafNode
{
    /// <summary>
    /// The comparison is strict, so with the default of 0 no distance passes and the node fails
    /// until this is configured.
    /// </summary>
    public float closeRangeDistance = 0;

    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        runningNode = null;
        return Vector3.Distance(character.transform.position, character.currentTarget.character.transform.position) < closeRangeDistance ? NodeStatus.Success : NodeStatus.Failure;
    }
}
