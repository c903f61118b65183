/*
 * Action leaf that turns the character toward its current target's position and succeeds at once,
 * never leaving itself as the running node.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TurnToFaceTarget", menuName = "BehaviourTree/LeafNodes/Actions/TurnToFaceTarget")]
public class TurnToFaceTarget : ActionLeafNode
{
    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        character.SetRotation(character.currentTarget.character.transform.position);
        runningNode = null;
        return NodeStatus.Success;
    }
}
