/*
 * An NPC brain driven by a BehaviourTree asset. Each think it picks the current target (the
 * closest one in sight, else the first known) and runs the tree, or resumes the leaf the character
 * left running while it still has a target. The tree runs in Action mode, and always for a
 * civilian tree (one without AttackTarget), since civilians never change mode.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "behaviourTreeBrain", menuName = "Brain/NPC/BehaviourTree")]
public class BehaviourTreeBrain : Brain
{
	public BehaviourTree tree;

	public override void Initialize(Character character)
	{
		base.Initialize(character);
		zOffset = CharacterSettings.Instance.zLevelOffsetNPC;
	}

	public override void Think(Character character)
	{
		base.Think(character);
		if (character.IsAskingForMercy)
		{
			HandleMercy(character);
			return;
		}
		if (character.CurrentMode != Mode.Action && tree.rootNode.ContainsNodeType(typeof(AttackTarget)))
			return;

		character.currentTarget = character.PickTarget() ?? (character.targets.Count > 0 ? character.targets[0] : null);
		int hash = character.GetHashCode();
		BehaviourNode node = tree.rootNode;
		if (character.currentTarget != null && BehaviourTree.runningNodes.TryGetValue(hash, out LeafNode resumed))
			node = resumed;
		node.Run(character, out LeafNode running);
		if (running != null)
			BehaviourTree.runningNodes[hash] = running;
		else
			BehaviourTree.runningNodes.Remove(hash);
	}
}
