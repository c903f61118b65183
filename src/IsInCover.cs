/*
 * Check leaf that succeeds while the character holds a non-null cover reference and fails
 * otherwise.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IsInCover", menuName = "BehaviourTree/LeafNodes/Check/IsInCover")]
public class IsInCover : CheckLeafNode
{
    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        runningNode = null;
        return character.cover != null ? NodeStatus.Success : NodeStatus.Failure;
    }
}
