/*
 * Check leaf that succeeds when the character has a stored hotspot, which PickCover assigns when
 * it picks cover, and fails otherwise.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HasStoredHotspot", menuName = "BehaviourTree/LeafNodes/Check/HasStoredHotspot")]
public class HasStoredHotspot : CheckLeafNode
{
    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        runningNode = null;
        return character.storedHotspot != null ? NodeStatus.Success : NodeStatus.Failure;
    }
}
