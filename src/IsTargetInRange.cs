/*
 * Check leaf that succeeds when the horizontal gap to the current target is within the weapon's
 * stop distance.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IsTargetInRange", menuName = "BehaviourTree/LeafNodes/Check/IsTargetInRange")]
public class IsTargetInRange : CheckLeafNode
{
    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        runningNode = null;
        // The 0.2 slack lets a gap of 5.2 pass against a stop distance of 5.
        return Mathf.Abs(character.currentTarget.character.transform.position.x - character.transform.position.x) - .2 <= CombatSettings.Instance.GetStopDistance(character, character.HeldWeapon) ? NodeStatus.Success : NodeStatus.Failure;
    }
}
