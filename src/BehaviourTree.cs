using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "tree", menuName = "BehaviourTree/Tree")]
public class BehaviourTree : ScriptableObject
{
	// The leaf each character (by the Character component's hash) left running, resumed on its next think.
	public static Dictionary<int, LeafNode> runningNodes = new Dictionary<int, LeafNode>();

	public BehaviourNode rootNode;
}
