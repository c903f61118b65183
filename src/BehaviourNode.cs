using System;
using UnityEngine;

public abstract class BehaviourNode : ScriptableObject
{
	// Returns the leaf that is still working (to be resumed on the next think) through runningNode, or null.
	public abstract NodeStatus Run(Character character, out LeafNode runningNode);

	public virtual bool ContainsNodeType(Type type)
	{
		return type.IsInstanceOfType(this);
	}
}
