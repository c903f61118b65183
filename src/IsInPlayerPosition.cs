/*
 * Check leaf that succeeds when both the player and this character are registered in
 * Character.occupiedPositions under their hash codes and map to equal grid elements.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IsInPlayerPosition", menuName = "BehaviourTree/LeafNodes/Check/IsInPlayerPosition")]
public class IsInPlayerPosition : CheckLeafNode
{
    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        runningNode = null;
        // With no player there is nothing to compare, so the node fails.
        if (Character.GetPlayer() == null)
            return NodeStatus.Failure;

        return Character.occupiedPositions.ContainsKey(Character.GetPlayer().GetHashCode()) && Character.occupiedPositions.ContainsKey(character.GetHashCode()) && Character.occupiedPositions[Character.GetPlayer().GetHashCode()] == Character.occupiedPositions[character.GetHashCode()] ? NodeStatus.Success : NodeStatus.Failure;
    }
}
