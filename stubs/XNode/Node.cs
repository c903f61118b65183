// Stand-in for xNode's Node: the base asset type (engine stand-in, see README).
using UnityEngine;

namespace XNode
{
	public abstract class Node : ScriptableObject { }
}
