using UnityEngine;

// Tries the children in order; stops at the first that succeeds or is running.
[CreateAssetMenu(fileName = "Selector", menuName = "BehaviourTree/Selector")]
public class Selector : CompositeNode
{
	public override NodeStatus Run(Character character, out LeafNode runningNode)
	{
		return RunUntil(NodeStatus.Success, character, out runningNode);
	}
}
