/*
 * Base class for action leaves; it adds only an inspector tint to LeafNode.
 */
using Sirenix.OdinInspector;

[GUIColor(0.9098f, 0.8431f, 0.8313f, 1)]
public abstract class ActionLeafNode : LeafNode
{
}
