/*
 * Check leaf that succeeds only when the held weapon is a Firearm; a null weapon fails, because an
 * is-test on null is false.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HasFirearm", menuName = "BehaviourTree/LeafNodes/Check/HasFirearm")]
public class HasFirearm : CheckLeafNode
{
    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        runningNode = null;
        return character.HeldWeapon is Firearm ? NodeStatus.Success : NodeStatus.Failure;
    }
}
