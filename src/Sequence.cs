using UnityEngine;

// Succeeds when every child succeeds; stops at the first that fails or is running.
[CreateAssetMenu(fileName = "Sequence", menuName = "BehaviourTree/Sequence")]
public class Sequence : CompositeNode
{
	public override NodeStatus Run(Character character, out LeafNode runningNode)
	{
		return RunUntil(NodeStatus.Failure, character, out runningNode);
	}
}
