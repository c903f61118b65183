/*
 * A behaviour tree leaf that has the brain attack the current target and succeeds within the same
 * think.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AttackTarget", menuName = "BehaviourTree/LeafNodes/Actions/AttackTarget")]
public class AttackTarget : ActionLeafNode
{
    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        // Nothing is left running, so nothing is resumed here.
        runningNode = null;
        character.brain.Attack(character, character.currentTarget);
        return NodeStatus.Success;
    }
}
