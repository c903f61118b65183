/*
 * Action leaf that leaves the character untouched and succeeds at once, clearing the running node.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StandAndWait", menuName = "BehaviourTree/LeafNodes/Actions/StandAndWait")]
public class StandAndWait : ActionLeafNode
{
    public override NodeStatus Run(Character character, out LeafNode runningNode)
    {
        runningNode = null;
        return NodeStatus.Success;
    }
}
