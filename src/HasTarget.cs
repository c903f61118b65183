/*
 * Check leaf that succeeds when the character's targets collection holds at least one entry; an
 * empty collection fails.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HasTarget", menuName = "BehaviourTree/LeafNodes/Check/HasTarget")]
public class HasTarget : CheckLeafNode
{
    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        runningNode = null;
        return character.targets.Count > 0 ? NodeStatus.Success : NodeStatus.Failure;
    }
}
