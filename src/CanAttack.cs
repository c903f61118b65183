/*
 * Check leaf that succeeds when canAttack is set and either the brain's exact type is Player or
 * attackPause seconds have passed since startAttackPauseTime.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CanAttack", menuName = "BehaviourTree/LeafNodes/Check/CanAttack")]
public class CanAttack : CheckLeafNode
{
    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        runningNode = null;
        return character.canAttack && (character.brain.GetType() == typeof(Player) || Time.time - character.startAttackPauseTime >= character.person.attackPause) ? NodeStatus.Success : NodeStatus.Failure;
    }
}
