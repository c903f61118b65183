/*
 * An inner node of a BehaviourTree: it runs its children in order. The leaf a child leaves running
 * is handed up, so the brain can resume it on the next think.
 */
using System;
using System.Collections.Generic;

public abstract class CompositeNode : BehaviourNode
{
	public List<BehaviourNode> children = new List<BehaviourNode>();

	public override bool ContainsNodeType(Type type)
	{
		return base.ContainsNodeType(type) || children.Exists(x => x != null && x.ContainsNodeType(type));
	}

	// Runs the children until one returns stopAt or Running; that status, or else the other one, is the result.
	protected NodeStatus RunUntil(NodeStatus stopAt, Character character, out LeafNode runningNode)
	{
		runningNode = null;
		foreach (BehaviourNode child in children)
		{
			NodeStatus status = child.Run(character, out LeafNode running);
			if (running != null)
				runningNode = running;
			if (status == stopAt || status == NodeStatus.Running)
				return status;
		}
		return stopAt == NodeStatus.Success ? NodeStatus.Failure : NodeStatus.Success;
	}
}
